// Stand-in for the Live SDK: a plain sign-in button and a LiveConnectClient whose SkyDrive is a local folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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
        Overwrite
    }

    /// <summary>
    /// Folders are directories under the SkyDrive root, files are files in them; ids are
    /// "folder." + folder name and "file." + folder name + "/" + file name. Each call does its work at
    /// once and raises its Completed event later, through the dispatcher.
    /// </summary>
    public class LiveConnectClient
    {
        private const string FolderPrefix = "folder.";
        private const string FilePrefix = "file.";

        public LiveConnectClient(LiveConnectSession session)
        {
            Session = session;
        }

        public LiveConnectSession Session { get; private set; }

        public event EventHandler<LiveOperationCompletedEventArgs> GetCompleted;

        public event EventHandler<LiveOperationCompletedEventArgs> PostCompleted;

        public event EventHandler<LiveOperationCompletedEventArgs> UploadCompleted;

        public event EventHandler<LiveDownloadCompletedEventArgs> DownloadCompleted;

        public void GetAsync(string path)
        {
            Complete(() => Get(path), () => GetCompleted);
        }

        public void PostAsync(string path, IDictionary<string, object> body)
        {
            // The path is ignored and the folder is made at the SkyDrive root, unlike the Live
            // SDK, which creates it under the path given.
            Complete(() => Post(body["name"].ToString()), () => PostCompleted);
        }

        public void UploadAsync(string folderId, string fileName, Stream inputStream, OverwriteOption option)
        {
            Complete(() => Upload(folderId, fileName, inputStream, option), () => UploadCompleted);
        }

        public void DownloadAsync(string path)
        {
            Stream result = null;
            Exception error = null;
            try
            {
                result = new MemoryStream(File.ReadAllBytes(FilePath(path.Substring(0, path.Length - "/content".Length))));
            }
            catch (Exception e)
            {
                error = e;
            }
            Dispatcher.Enqueue(() =>
            {
                if (DownloadCompleted != null)
                {
                    DownloadCompleted(this, new LiveDownloadCompletedEventArgs(error, result));
                }
            });
        }

        /// <summary>
        /// Runs the operation now; the handler is read when the completion runs.
        /// </summary>
        private void Complete(Func<IDictionary<string, object>> operation, Func<EventHandler<LiveOperationCompletedEventArgs>> handler)
        {
            IDictionary<string, object> result = null;
            Exception error = null;
            try
            {
                result = operation();
            }
            catch (Exception e)
            {
                error = e;
            }
            Dispatcher.Enqueue(() =>
            {
                if (handler() != null)
                {
                    handler()(this, new LiveOperationCompletedEventArgs(error, result));
                }
            });
        }

        internal static string Root()
        {
            string root = Environment.GetEnvironmentVariable("SKYDRIVE_DIR");
            return string.IsNullOrEmpty(root) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SkyDrive") : root;
        }

        private static string FolderPath(string folderId)
        {
            string folder = Path.Combine(Root(), folderId.Substring(FolderPrefix.Length));
            if (!folderId.StartsWith(FolderPrefix, StringComparison.Ordinal) || !Directory.Exists(folder))
            {
                throw new Exception("The folder '" + folderId + "' does not exist.");
            }
            return folder;
        }

        private static string FilePath(string fileId)
        {
            string[] parts = fileId.Substring(FilePrefix.Length).Split('/');
            string file = Path.Combine(FolderPath(FolderPrefix + parts[0]), parts[1]);
            if (!File.Exists(file))
            {
                throw new Exception("The file '" + fileId + "' does not exist.");
            }
            return file;
        }

        private static Dictionary<string, object> Item(string id, string name)
        {
            return new Dictionary<string, object> { { "id", id }, { "name", name } };
        }

        private static IDictionary<string, object> Get(string path)
        {
            List<object> data = new List<object>();
            // Only the root and a folder's files are supported, and the root lists folders only,
            // unlike the Live SDK, which lists files there too and accepts other paths.
            if (path.StartsWith("me/skydrive/files", StringComparison.Ordinal))
            {
                if (Directory.Exists(Root()))
                {
                    foreach (string folder in Directory.GetDirectories(Root()).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        data.Add(Item(FolderPrefix + Path.GetFileName(folder), Path.GetFileName(folder)));
                    }
                }
            }
            else if (path.EndsWith("/files", StringComparison.Ordinal))
            {
                string folder = FolderPath(path.Substring(0, path.Length - "/files".Length));
                foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                {
                    Dictionary<string, object> item = Item(FilePrefix + Path.GetFileName(folder) + "/" + Path.GetFileName(file), Path.GetFileName(file));
                    item["updated_time"] = File.GetLastWriteTimeUtc(file).ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
                    data.Add(item);
                }
            }
            else
            {
                throw new Exception("The path '" + path + "' is not supported.");
            }
            return new Dictionary<string, object> { { "data", data } };
        }

        private static IDictionary<string, object> Post(string name)
        {
            Directory.CreateDirectory(Path.Combine(Root(), name));
            return Item(FolderPrefix + name, name);
        }

        private static IDictionary<string, object> Upload(string folderId, string fileName, Stream inputStream, OverwriteOption option)
        {
            string file = Path.Combine(FolderPath(folderId), fileName);
            if (option == OverwriteOption.DoNotOverwrite && File.Exists(file))
            {
                throw new Exception("The file '" + fileName + "' already exists.");
            }
            using (FileStream target = File.Create(file))
            {
                inputStream.CopyTo(target);
            }
            return Item(FilePrefix + Path.GetFileName(Path.GetDirectoryName(file)) + "/" + fileName, fileName);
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
        /// <summary>
        /// ClientId and Scopes are stored but read by nothing here, unlike the Live SDK button,
        /// which sends them when it signs the user in.
        /// </summary>
        public string ClientId { get; set; }

        public string Scopes { get; set; }

        public BrandingType Branding { get; set; }

        public ButtonTextType TextType { get; set; }

        public event EventHandler<LiveConnectSessionChangedEventArgs> SessionChanged;

        /// <summary>
        /// The host calls it when the user taps the button: signs in without any check.
        /// </summary>
        internal void Tap()
        {
            Dispatcher.Enqueue(() =>
            {
                if (SessionChanged != null)
                {
                    SessionChanged(this, new LiveConnectSessionChangedEventArgs(LiveConnectSessionStatus.Connected, new LiveConnectSession()));
                }
            });
        }
    }
}
