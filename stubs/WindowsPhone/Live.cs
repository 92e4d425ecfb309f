// Stand-in for the Live SDK: a plain sign-in button and a LiveConnectClient whose SkyDrive is a local folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Microsoft.Live
{
    public class LiveConnectSession
    {
        internal LiveConnectSession()
        {
        }
    }

    public enum LiveConnectSessionStatus
    {
        Unknown,
        Connected,
        NotConnected
    }

    public class LiveConnectSessionChangedEventArgs : EventArgs
    {
        internal LiveConnectSessionChangedEventArgs(LiveConnectSessionStatus status, LiveConnectSession session)
        {
            Status = status;
            Session = session;
        }

        public LiveConnectSessionStatus Status { get; private set; }

        public LiveConnectSession Session { get; private set; }
    }

    public class LiveOperationCompletedEventArgs : EventArgs
    {
        internal LiveOperationCompletedEventArgs(Exception error, IDictionary<string, object> result)
        {
            Error = error;
            Result = result;
        }

        public Exception Error { get; private set; }

        public IDictionary<string, object> Result { get; private set; }
    }

    public class LiveDownloadCompletedEventArgs : EventArgs
    {
        internal LiveDownloadCompletedEventArgs(Exception error, Stream result)
        {
            Error = error;
            Result = result;
        }

        public Exception Error { get; private set; }

        public Stream Result { get; private set; }
    }

    public enum OverwriteOption
    {
        DoNotOverwrite,
        Overwrite,
        Rename
    }

    // Folders are directories under the SkyDrive root, files are files in them.
    // Ids are "folder." + folder name and "file." + folder name + "/" + file name.
    public class LiveConnectClient
    {
        private const string FolderPrefix = "folder.";
        private const string FilePrefix = "file.";

        public LiveConnectClient(LiveConnectSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            Session = session;
        }

        public LiveConnectSession Session { get; private set; }

        public event EventHandler<LiveOperationCompletedEventArgs> GetCompleted;

        public event EventHandler<LiveOperationCompletedEventArgs> PostCompleted;

        public event EventHandler<LiveOperationCompletedEventArgs> UploadCompleted;

        public event EventHandler<LiveDownloadCompletedEventArgs> DownloadCompleted;

        public void GetAsync(string path)
        {
            LiveOperationCompletedEventArgs args;
            try
            {
                args = new LiveOperationCompletedEventArgs(null, Get(path));
            }
            catch (Exception ex)
            {
                args = new LiveOperationCompletedEventArgs(ex, null);
            }
            Dispatcher.Enqueue(() =>
            {
                EventHandler<LiveOperationCompletedEventArgs> handler = GetCompleted;
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        public void PostAsync(string path, IDictionary<string, object> body)
        {
            LiveOperationCompletedEventArgs args;
            try
            {
                args = new LiveOperationCompletedEventArgs(null, Post(path, body));
            }
            catch (Exception ex)
            {
                args = new LiveOperationCompletedEventArgs(ex, null);
            }
            Dispatcher.Enqueue(() =>
            {
                EventHandler<LiveOperationCompletedEventArgs> handler = PostCompleted;
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        public void UploadAsync(string folderId, string fileName, Stream inputStream, OverwriteOption option)
        {
            LiveOperationCompletedEventArgs args;
            try
            {
                args = new LiveOperationCompletedEventArgs(null, Upload(folderId, fileName, inputStream, option));
            }
            catch (Exception ex)
            {
                args = new LiveOperationCompletedEventArgs(ex, null);
            }
            Dispatcher.Enqueue(() =>
            {
                EventHandler<LiveOperationCompletedEventArgs> handler = UploadCompleted;
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        public void DownloadAsync(string path)
        {
            LiveDownloadCompletedEventArgs args;
            try
            {
                args = new LiveDownloadCompletedEventArgs(null, Download(path));
            }
            catch (Exception ex)
            {
                args = new LiveDownloadCompletedEventArgs(ex, null);
            }
            Dispatcher.Enqueue(() =>
            {
                EventHandler<LiveDownloadCompletedEventArgs> handler = DownloadCompleted;
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        private static string Root()
        {
            string root = Environment.GetEnvironmentVariable("SKYDRIVE_DIR");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SkyDrive");
            }
            return root;
        }

        private static void CheckName(string name)
        {
            if (string.IsNullOrEmpty(name) || name != Path.GetFileName(name) || name == "." || name == ".." || name.Contains("\\"))
            {
                throw new Exception("The name '" + name + "' is not valid.");
            }
        }

        private static string FolderPath(string folderId)
        {
            if (folderId == null || !folderId.StartsWith(FolderPrefix, StringComparison.Ordinal))
            {
                throw new Exception("The folder id '" + folderId + "' is not valid.");
            }
            string name = folderId.Substring(FolderPrefix.Length);
            CheckName(name);
            string folder = Path.Combine(Root(), name);
            if (!Directory.Exists(folder))
            {
                throw new Exception("The folder '" + folderId + "' does not exist.");
            }
            return folder;
        }

        private static Dictionary<string, object> Item(string id, string name)
        {
            Dictionary<string, object> item = new Dictionary<string, object>();
            item["id"] = id;
            item["name"] = name;
            return item;
        }

        private static IDictionary<string, object> Get(string path)
        {
            if (path == null)
            {
                throw new Exception("The path is missing.");
            }
            int query = path.IndexOf('?');
            string plain = query < 0 ? path : path.Substring(0, query);
            List<object> data = new List<object>();
            if (plain == "me/skydrive/files")
            {
                string root = Root();
                if (Directory.Exists(root))
                {
                    string[] folders = Directory.GetDirectories(root);
                    Array.Sort(folders, StringComparer.Ordinal);
                    foreach (string folder in folders)
                    {
                        string name = Path.GetFileName(folder);
                        data.Add(Item(FolderPrefix + name, name));
                    }
                }
            }
            else if (plain.EndsWith("/files", StringComparison.Ordinal))
            {
                string folderId = plain.Substring(0, plain.Length - "/files".Length);
                string folder = FolderPath(folderId);
                string folderName = Path.GetFileName(folder);
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string name = Path.GetFileName(file);
                    Dictionary<string, object> item = Item(FilePrefix + folderName + "/" + name, name);
                    item["updated_time"] = File.GetLastWriteTimeUtc(file).ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
                    data.Add(item);
                }
            }
            else
            {
                throw new Exception("The path '" + path + "' is not supported.");
            }
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["data"] = data;
            return result;
        }

        private static IDictionary<string, object> Post(string path, IDictionary<string, object> body)
        {
            if (path != "me/skydrive")
            {
                throw new Exception("The path '" + path + "' is not supported.");
            }
            object nameValue;
            if (body == null || !body.TryGetValue("name", out nameValue) || nameValue == null)
            {
                throw new Exception("The folder name is missing.");
            }
            string name = nameValue.ToString();
            CheckName(name);
            string folder = Path.Combine(Root(), name);
            if (Directory.Exists(folder) || File.Exists(folder))
            {
                throw new Exception("The folder '" + name + "' already exists.");
            }
            Directory.CreateDirectory(folder);
            return Item(FolderPrefix + name, name);
        }

        private static IDictionary<string, object> Upload(string folderId, string fileName, Stream inputStream, OverwriteOption option)
        {
            if (inputStream == null)
            {
                throw new Exception("The input stream is missing.");
            }
            MemoryStream content = new MemoryStream();
            inputStream.CopyTo(content);
            string folder = FolderPath(folderId);
            CheckName(fileName);
            string name = fileName;
            string file = Path.Combine(folder, name);
            if (File.Exists(file) || Directory.Exists(file))
            {
                if (option == OverwriteOption.DoNotOverwrite)
                {
                    throw new Exception("The file '" + name + "' already exists.");
                }
                if (option == OverwriteOption.Rename)
                {
                    int number = 1;
                    do
                    {
                        name = Path.GetFileNameWithoutExtension(fileName) + " (" + number + ")" + Path.GetExtension(fileName);
                        file = Path.Combine(folder, name);
                        number++;
                    }
                    while (File.Exists(file) || Directory.Exists(file));
                }
            }
            File.WriteAllBytes(file, content.ToArray());
            return Item(FilePrefix + Path.GetFileName(folder) + "/" + name, name);
        }

        private static Stream Download(string path)
        {
            if (path == null || !path.StartsWith(FilePrefix, StringComparison.Ordinal) || !path.EndsWith("/content", StringComparison.Ordinal))
            {
                throw new Exception("The path '" + path + "' is not supported.");
            }
            string id = path.Substring(FilePrefix.Length, path.Length - FilePrefix.Length - "/content".Length);
            int slash = id.IndexOf('/');
            if (slash < 0)
            {
                throw new Exception("The file id '" + id + "' is not valid.");
            }
            string folderName = id.Substring(0, slash);
            string name = id.Substring(slash + 1);
            CheckName(name);
            string file = Path.Combine(FolderPath(FolderPrefix + folderName), name);
            if (!File.Exists(file))
            {
                throw new Exception("The file '" + FilePrefix + id + "' does not exist.");
            }
            return new MemoryStream(File.ReadAllBytes(file));
        }
    }
}

namespace Microsoft.Live.Controls
{
    public enum BrandingType
    {
        Windows,
        Skydrive,
        Messenger,
        Hotmail
    }

    public enum ButtonTextType
    {
        SignIn,
        Login,
        Custom
    }

    public class SignInButton : Control
    {
        public string ClientId { get; set; }

        public string Scopes { get; set; }

        public BrandingType Branding { get; set; }

        public ButtonTextType TextType { get; set; }

        public event EventHandler<LiveConnectSessionChangedEventArgs> SessionChanged;

        // Called by the host when the user taps the button: signs in without any check.
        internal void Tap()
        {
            LiveConnectSessionChangedEventArgs args = new LiveConnectSessionChangedEventArgs(LiveConnectSessionStatus.Connected, new LiveConnectSession());
            System.Windows.Threading.Dispatcher.Enqueue(() =>
            {
                EventHandler<LiveConnectSessionChangedEventArgs> handler = SessionChanged;
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }
    }
}
