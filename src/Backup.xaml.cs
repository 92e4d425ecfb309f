/*
 * Backs up the app's contact and category database files to a folder in the user's SkyDrive and
 * restores them into local isolated storage, using the Live Connect client. Signing in lists the
 * root folders, and the folder's ID is either found there or created. Its file list is then read
 * to learn the IDs of earlier backups. Backup copies each local database under a backup name and
 * uploads contacts, then categories, re-reading the file list after each upload. Restore downloads
 * contacts and then categories, with the downloadingContacts flag telling the one shared
 * completion handler which file has arrived.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO;
using System.Windows.Threading;
using System.IO.IsolatedStorage;


using Microsoft.Live;
using Microsoft.Live.Controls;

namespace Safehouse
{
    public partial class Backup : PhoneApplicationPage
    {
        /// <summary>
        /// Set to a ten-second interval in the constructor; each tick starts the category download
        /// if a contacts restore file already exists in isolated storage.
        /// </summary>
        private DispatcherTimer dt = new DispatcherTimer();
        /// <summary>
        /// The "UserLoggedIn" entry is read on every navigation here and set to true by the
        /// password popup.
        /// </summary>
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Matched by exact name against the root folder list; skyDriveFolderID stays empty until
        /// the folder is found or created, and both upload methods do nothing while it is empty.
        /// </summary>
        private string skyDriveFolderName = "Safehouse Backup";
        private string skyDriveFolderID = string.Empty;
        /// <summary>
        /// Local databases are copied under these names before upload, and the same names are
        /// matched in the folder's file list to find existing backup IDs.
        /// </summary>
        private string contactFileName = "ContactBackup.sdf";
        private string categoryFileName = "CategoryBackup.sdf";
        /// <summary>
        /// Replaced with a new client built from the saved session after several operations, so
        /// each new client carries only the handler for the next step.
        /// </summary>
        private LiveConnectClient client;
        private LiveConnectSession session;
        /// <summary>
        /// Null until getFiles_GetCompleted finds the matching file; downloadContacts and
        /// downloadCategories treat null as "no backup".
        /// </summary>
        private string contactFileID;
        private string categoryFileID;
        /// <summary>
        /// Kept in a field because the upload runs asynchronously; the upload completion handlers
        /// dispose it whether the upload succeeded or failed.
        /// </summary>
        private IsolatedStorageFileStream readStream;

        /// <summary>
        /// True means the next download completion carries the contacts file. It is set to false
        /// once that file is saved, and back to true after the categories file is saved.
        /// </summary>
        private bool downloadingContacts = true;

        public Backup()
        {
            InitializeComponent();
            dt.Interval = new TimeSpan(0, 0, 10);
            dt.Tick += new EventHandler(dt_Tick);
        }

        private void dt_Tick(object sender, EventArgs e)
        {
            IsolatedStorageFile SafehouseStore = IsolatedStorageFile.GetUserStoreForApplication();
            if (SafehouseStore.FileExists("ContactRestore.sdf"))
            {
                downloadCategories();
            }
        }

        /// <summary>
        /// Opens the password popup whenever the stored flag is false; the page stays usable behind
        /// it until the popup closes.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if ((bool)settings["UserLoggedIn"] == false)
            {
                loginpopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Once a session is connected, the session is kept for building later clients and the root
        /// folders and albums are requested. Any other status clears client, so the Backup and
        /// Restore buttons refuse to run.
        /// </summary>
        private void btnSignIn_SessionChanged(object sender, LiveConnectSessionChangedEventArgs e)
        {
            if (e.Status == LiveConnectSessionStatus.Connected)
            {
                session = e.Session;
                client = new LiveConnectClient(e.Session);
                infoTextBlock.Text = "正在连接 SkyDrive...";
                client.GetCompleted += new EventHandler<LiveOperationCompletedEventArgs>(btnSignin_GetCompleted);
                client.GetAsync("me/skydrive/files?filter=folders,albums");
            }
            else
            {
                infoTextBlock.Text = "未连接.";
                client = null;
            }
        }

        /// <summary>
        /// Each entry in "data" is a dictionary with "name" and "id"; if several folders share the
        /// name, the last one wins. With no match, the folder is created by a POST. With a match,
        /// backup is enabled and the folder's files are listed on a fresh client, so this handler
        /// is not run again for that request.
        /// </summary>
        private void btnSignin_GetCompleted(object sender, LiveOperationCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                infoTextBlock.Text = "正在加载文件夹...";
                List<object> data = (List<object>)e.Result["data"];
                foreach (IDictionary<string, object> folder in data)
                {
                    if (folder["name"].ToString() == skyDriveFolderName)
                        skyDriveFolderID = folder["id"].ToString();
                }

                if (skyDriveFolderID == string.Empty)
                {
                    var FolderData = new Dictionary<string, object>();
                    FolderData.Add("name", skyDriveFolderName);
                    client.PostCompleted += new EventHandler<LiveOperationCompletedEventArgs>(CreateFolder_Completed);
                    client.PostAsync("me/skydrive", FolderData);
                    infoTextBlock.Text = "正在创建文件夹...";
                }
                else
                {
                    infoTextBlock.Text = "准备备份.";
                    dateTextBlock.Text = "正在检查旧的备份...";
                    buttonBackup.IsEnabled = true;
                    client = new LiveConnectClient(session);
                    client.GetCompleted += new EventHandler<LiveOperationCompletedEventArgs>(getFiles_GetCompleted);
                    client.GetAsync(skyDriveFolderID + "/files");
                }
            }
            else
                MessageBox.Show(e.Error.Message);
        }

        /// <summary>
        /// Requires a signed-in client, then asks for confirmation before starting the contacts
        /// upload.
        /// </summary>
        private void buttonBackup_Click(object sender, RoutedEventArgs e)
        {
            if (client == null || client.Session == null)
            {
                MessageBox.Show("您必须先登录.");
                return;
            }

            if (MessageBox.Show("您确定要备份吗? 这将覆盖Skydrive上存在的备份!", "备份?", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                UploadContacts();
        }

        /// <summary>
        /// A newly created folder holds no files, so the restore button is left as it was and only
        /// backup is enabled.
        /// </summary>
        private void CreateFolder_Completed(object sender, LiveOperationCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                infoTextBlock.Text = "准备备份.";
                dateTextBlock.Text = "这里没有可还原的备份.";
                skyDriveFolderID = e.Result["id"].ToString();
                buttonBackup.IsEnabled = true;
            }
            else
                MessageBox.Show(e.Error.Message);
        }


        /// <summary>
        /// Copies "Contact.sdf" over any earlier ContactBackup.sdf, opens the copy for reading and
        /// uploads it, overwriting the SkyDrive file. Any exception while copying or opening shows
        /// the error message and status text instead.
        /// </summary>
        public void UploadContacts()
        {
            if (skyDriveFolderID != string.Empty)
            {
                client.UploadCompleted += new EventHandler<LiveOperationCompletedEventArgs>(ContactFile_UploadCompleted);
                infoTextBlock.Text = "正在备份...";
                dateTextBlock.Text = "";
                try
                {
                    using (var SafehouseIsolatedStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // save with new name
                        SafehouseIsolatedStore.CopyFile("Contact.sdf", contactFileName, true);
                        readStream = SafehouseIsolatedStore.OpenFile(contactFileName, FileMode.Open, FileAccess.Read);
                        client.UploadAsync(skyDriveFolderID, contactFileName, readStream, OverwriteOption.Overwrite);
                    }
                }
                catch
                {
                    MessageBox.Show("Error accessing IsolatedStorage. 请关闭该应用程序, 然后重新打开它, 再次尝试备份!", "备份失败", MessageBoxButton.OK);

                    infoTextBlock.Text = "Error. Close the app and start again.";
                    dateTextBlock.Text = "";
                }
            }
        }

        /// <summary>
        /// Runs from ContactFile_UploadCompleted after the client has been replaced there, so this
        /// handler attaches to a client that has no contact-upload handler.
        /// </summary>
        public void UploadCategories()
        {
            if (skyDriveFolderID != string.Empty)
            {
                client.UploadCompleted += new EventHandler<LiveOperationCompletedEventArgs>(CategoryFile_UploadCompleted);
                infoTextBlock.Text = "Backing up...";
                dateTextBlock.Text = "";
                try
                {
                    using (var SafehouseIsolatedStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // save with new name
                        SafehouseIsolatedStore.CopyFile("Category.sdf", categoryFileName, true);
                        readStream = SafehouseIsolatedStore.OpenFile(categoryFileName, FileMode.Open, FileAccess.Read);
                        client.UploadAsync(skyDriveFolderID, categoryFileName, readStream, OverwriteOption.Overwrite);
                    }
                }
                catch
                {
                    MessageBox.Show("Error accessing IsolatedStorage. Please close the app and re-open it, and then try backing up again!", "Backup Failed", MessageBoxButton.OK);
                    infoTextBlock.Text = "Error. Close the app and start again.";
                    dateTextBlock.Text = "";
                }
            }
        }

        /// <summary>
        /// On success, disposes the read stream, refreshes the file list on a new client and then
        /// starts the category upload on that same client. On failure, the stream is still disposed
        /// and the error is shown in the status text; no category upload follows.
        /// </summary>
        private void ContactFile_UploadCompleted(object sender, LiveOperationCompletedEventArgs args)
        {
            if (args.Error == null)
            {
                infoTextBlock.Text = "备份完成.";
                readStream.Dispose();
                dateTextBlock.Text = "正在检查新的备份...";
                client = new LiveConnectClient(session);
                client.GetCompleted += new EventHandler<LiveOperationCompletedEventArgs>(getFiles_GetCompleted);
                client.GetAsync(skyDriveFolderID + "/files");

                UploadCategories();
            }
            else
            {
                readStream.Dispose();
                infoTextBlock.Text = "Error uploading file: " + args.Error.ToString();
            }

        }

        /// <summary>
        /// A successful category upload refreshes the file list, which is what enables the restore
        /// button once CategoryBackup.sdf appears.
        /// </summary>
        private void CategoryFile_UploadCompleted(object sender, LiveOperationCompletedEventArgs args)
        {
            if (args.Error == null)
            {
                infoTextBlock.Text = "Backup completed.";
                readStream.Dispose();
                dateTextBlock.Text = "Checking for new backup...";
                client = new LiveConnectClient(session);
                client.GetCompleted += new EventHandler<LiveOperationCompletedEventArgs>(getFiles_GetCompleted);
                client.GetAsync(skyDriveFolderID + "/files");
            }
            else
            {
                readStream.Dispose();
                infoTextBlock.Text = "Error uploading file: " + args.Error.ToString();
            }

        }

        /// <summary>
        /// Requires a signed-in client and an OK in the confirmation before downloading; cancelling
        /// returns with nothing changed.
        /// </summary>
        private void buttonRestore_Click(object sender, RoutedEventArgs e)
        {
            if (client == null || client.Session == null)
            {
                MessageBox.Show("您必须先登录.");
                return;
            }

            if (MessageBox.Show("您确定要还原此备份? 这将覆盖您当前的联系人!", "还原?", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                return;
            downloadContacts();
        }

        /// <summary>
        /// The handler is removed before it is added, so repeated restores on the same client leave
        /// exactly one subscription.
        /// </summary>
        private void downloadContacts()
        {
            if (contactFileID == null)
                MessageBox.Show("这里没有备份!", "错误", MessageBoxButton.OK);
            else
            {
                infoTextBlock.Text = "正在还原备份...";
                downloadingContacts = true;
                client.DownloadAsync(contactFileID + "/content");
                client.DownloadCompleted -= client_DownloadCompleted;
                client.DownloadCompleted += new EventHandler<LiveDownloadCompletedEventArgs>(client_DownloadCompleted);
            }
        }

        /// <summary>
        /// Reuses the client and download handler registered by downloadContacts;
        /// downloadingContacts is already false when called from the handler.
        /// </summary>
        private void downloadCategories()
        {
            if (categoryFileID == null)
                MessageBox.Show("There is no backup!", "Error", MessageBoxButton.OK);
            else
            {
                infoTextBlock.Text = "Restoring backup...";
                client.DownloadAsync(categoryFileID + "/content");
            }
        }

        /// <summary>
        /// Copies the downloaded stream in 4096-byte chunks. For a 10,000-byte file the reads
        /// return 4096, 4096, 1808 and then 0, which ends the loop. The contacts branch writes
        /// ContactRestore.sdf and then chains the category download. The other branch writes
        /// CategoryRestore.sdf and resets the flag. If an exception occurs, the flag is left
        /// unchanged, so a retry repeats the same branch.
        /// </summary>
        private void client_DownloadCompleted(object sender, LiveDownloadCompletedEventArgs e)
        {
            var stream = e.Result;
            if (downloadingContacts == true)
            {
                try
                {
                    using (var SafehouseIsolatedStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (var isolatedFileStream = SafehouseIsolatedStore.CreateFile("ContactRestore.sdf"))
                        {
                            byte[] buffer = new byte[4096];
                            int read = -1;
                            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                isolatedFileStream.Write(buffer, 0, read);
                            }
                            isolatedFileStream.Close();
                        }
                    }
                    downloadingContacts = false;
                    downloadCategories();
                }
                catch
                {
                    MessageBox.Show("Restore failed.", "Error", MessageBoxButton.OK);
                }
            }
            else
            {
                try
                {
                    using (var SafehouseIsolatedStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (var isolatedFileStream = SafehouseIsolatedStore.CreateFile("CategoryRestore.sdf"))
                        {
                            byte[] buffer = new byte[4096];
                            int read = -1;
                            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                isolatedFileStream.Write(buffer, 0, read);
                            }
                            isolatedFileStream.Close();
                        }
                    }
                    infoTextBlock.Text = "还原成功!\n请重新启动应用程序以加载还原的备份.";
                    downloadingContacts = true;
                }
                catch
                {
                    MessageBox.Show("Restore failed.", "Error", MessageBoxButton.OK);
                }
            }
            // Runs after either branch, including after a failed write, so the downloaded stream
            // is released in every path.
            if (stream != null)
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// Records the IDs of both backup files when their names match exactly; IDs found by
        /// earlier scans are kept if a file is missing from this list.
        /// </summary>
        private void getFiles_GetCompleted(object sender, LiveOperationCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            List<object> data = (List<object>)e.Result["data"];
            foreach (IDictionary<string, object> file in data)
            {
                if (((string)file["name"]).Equals(contactFileName))
                {
                    contactFileID = (string)file["id"];
                    try
                    {
                        DateTimeOffset date = DateTimeOffset.Parse(((string)file["updated_time"]).Substring(0, 19));
                    }
                    catch
                    { }
                }
                if (((string)file["name"]).Equals(categoryFileName))
                {
                    categoryFileID = (string)file["id"];
                    try
                    {
                        DateTimeOffset date = DateTimeOffset.Parse(((string)file["updated_time"]).Substring(0, 19));
                    }
                    catch
                    { }
                }
            }
            // Restore availability is judged by the category file alone, and the restore button is
            // only ever enabled here, never disabled.
            if (categoryFileID != null)
            {
                try
                {
                    dateTextBlock.Text = "Skydrive上的备份可用";
                }
                catch
                {
                    dateTextBlock.Text = "Last backup: unknown";
                }
                buttonRestore.IsEnabled = true;
            }
            else
            {
                dateTextBlock.Text = "Skydrive上没有可还原的备份.";
            }
        }

        /// <summary>
        /// A wrong password leaves the popup open with no message.
        /// </summary>
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            if (App.PasswordMatches(passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }
    }
}
