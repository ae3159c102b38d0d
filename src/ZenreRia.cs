/*
 * Publishes a local document folder to an FTP server and runs the main window of a WPF tool that
 * updates itself. SmartPublisher.Publish compares every local file with a cloud list of path,
 * timestamp and size. It uploads only files that are new or changed, then uploads a rewritten list
 * so the next run compares against what actually reached the server. MainWindow keeps one instance
 * running, restores its saved size and state from the registry, checks a remote version file, and
 * moves between pages through static events those pages raise. MyDialog offers the update and
 * stores the check-for-updates choice, which MainWindow reads at its next start.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.RightsManagement;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace ZenreRia
{
    /// <summary>
    /// Publish is the entry point; the other methods are its steps. The two FTP credential fields
    /// below are shared by every request the class makes.
    /// </summary>
    public class SmartPublisher
    {
        static string ftpUser = "<FTP_USER>";
        static string ftpPass = "<FTP_PASSWORD>";
        /// <summary>
        /// Publish raises this once per local file and raises exactly one of the upload or skipped
        /// events before it, so a listener can show progress as done out of
        /// Class_References.Up_local_count.
        /// </summary>
        public static event EventHandler evn_TriggerFileCount;
        public static event EventHandler evn_TriggerUploadCount;
        public static event EventHandler evn_TriggerSkippedCount;
        public static event EventHandler evn_CloseUpload;
        //--------------------------------
        public static void Publish(string localFolder, string ftpBase)
        {
            // The cloud list is loaded first. If it cannot be read, it is empty or partial, and
            // every file it lacks counts as new and is uploaded.
            var cloudFiles = LoadCloudFileList();
            var localFiles = BuildLocalFileList(localFolder);
            // These counts are stored before the loop so listeners of the events below can use
            // them as totals.
            Class_References.Up_cloud_count = cloudFiles.Count;
            Class_References.Up_local_count = localFiles.Count;
            var failed = new List<string>();
           
            foreach (var entry in localFiles)
            {
                string relative = entry.Key;
                DateTime localDate = entry.Value.Date;
                long localSize = entry.Value.Size;

                bool needsUpload = true;
               
                FileEntry cloud;
                // Keys are compared case-insensitively on both sides, so "Docs/A.pdf" locally
                // matches "docs/a.pdf" in the cloud list.
                if (cloudFiles.TryGetValue(relative, out cloud))
                {
                    // Allow small tolerance for timestamp differences
                    if (cloud.Size == localSize &&
                        Math.Abs((localDate - cloud.Date).TotalSeconds) < 2)
                    {
                        // The list stores timestamps to the whole second, so a round trip drops
                        // fractions. Example: a local time of 10:00:01.700 against a stored
                        // 10:00:01 differs by 0.7 s, under 2, so the file is skipped when the
                        // sizes also match.
                        needsUpload = false;
                    }
                }
                //----------------------------------------------------
                if (needsUpload)
                {
                    Console.WriteLine("Uploading: " + relative);
                    // Path.GetDirectoryName turns "a/b/c.pdf" into "a\b", so the next line
                    // converts it back to "a/b" for the FTP URL. A file at the root gives an empty
                    // folder and no directory step.
                    string remoteFolder = Path.GetDirectoryName(relative);

                    if (!string.IsNullOrEmpty(remoteFolder))
                    {
                        remoteFolder = remoteFolder.Replace("\\", "/");
                        // This runs for every uploaded file, so every segment of its folder is
                        // checked again even when an earlier file created it. A MakeDirectory
                        // error is not caught here or in CreateFtpDirectoryTree.
                        CreateFtpDirectoryTree(ftpBase, remoteFolder);
                    }

                    if (UploadFile(
                        Path.Combine(localFolder, relative.Replace("/", "\\")),
                        ftpBase + "/" + relative
                    ))
                    {
                        evn_TriggerUploadCount.Invoke();
                    }
                    else
                    {
                        failed.Add(relative);
                    }
                }
                else
                {
                    Console.WriteLine("Skipping: " + relative);
                    evn_TriggerSkippedCount.Invoke();
                }  
                evn_TriggerFileCount.Invoke();
            }

            // A file that failed to upload keeps the cloud's entry, or none, so the next publish
            // uploads it again.
            foreach (string relative in failed)
            {
                FileEntry cloud;
                if (cloudFiles.TryGetValue(relative, out cloud))
                {
                    // After this loop localFiles describes the server's contents rather than the
                    // local disk, and that is what gets written as the new list.
                    localFiles[relative] = cloud;
                }
                else
                {
                    localFiles.Remove(relative);
                }
            }

            // always upload updated file list
            UploadFileList(localFolder, localFiles, ftpBase);
         
            Console.WriteLine("Publish complete");
        }

        /// <summary>
        /// Maps each path relative to folder, with forward slashes, to its last write time and
        /// size. The folder must be given without a trailing separator, because the relative path
        /// is cut at folder.Length + 1.
        /// </summary>
        public static Dictionary<string, FileEntry> BuildLocalFileList(string folder)
        {

            var list = new Dictionary<string, FileEntry>(StringComparer.OrdinalIgnoreCase);
            
            var files = Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories);

            foreach (var file in files)
            {
                // Example: folder "C:\Docs" and file "C:\Docs\a\b.pdf" give "a/b.pdf".
                string relative = file.Substring(folder.Length + 1).Replace("\\", "/");

                string fileName = Path.GetFileName(relative);

                // A file is skipped if its name is one of the four listed names, in any case, or
                // starts with "~", or ends with ".tmp" or ".log". Those last three tests are
                // case-sensitive. Excluding filelist.txt keeps the list written by UploadFileList
                // out of the uploads.
                if (!(!fileName.Equals("ZenreRia.exe", StringComparison.OrdinalIgnoreCase) &&
                     !fileName.Equals("SC_BackupFiles.exe", StringComparison.OrdinalIgnoreCase) &&
                     !fileName.Equals("filelist.txt", StringComparison.OrdinalIgnoreCase) &&
                     !fileName.Equals("desktop.ini", StringComparison.OrdinalIgnoreCase) &&
                     !fileName.StartsWith("~") && !fileName.EndsWith(".tmp")) ||
                     fileName.EndsWith(".log"))
                {
                    continue;
                }

                var info = new FileInfo(file);

                // The indexer overwrites, so two paths that differ only in case keep the entry
                // seen last.
                list[relative] = new FileEntry
                {
                    Date = info.LastWriteTime,
                    Size = info.Length
                };
                Console.WriteLine("Local file: " + relative);
            }

            return list;
        }


        /// <summary>
        /// Reads the published list over HTTPS, one "path|date|size" line per file. Any failure is
        /// caught: a download error, a line without three parts, or an unparsable date or size. The
        /// message box is then shown and the entries read before the failure are returned.
        /// </summary>
        public static  Dictionary<string, FileEntry> LoadCloudFileList()
        {
            var list = new Dictionary<string, FileEntry>(StringComparer.OrdinalIgnoreCase);
            try
            {
                WebClient web = new WebClient();
                string text = web.DownloadString("https://www.vendor.example/Downloads/DocLibrary/filelist.txt");
                // Splitting on both '\r' and '\n' and dropping empty entries handles CRLF and LF
                // line endings and blank lines alike.
                string[] lines = text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    var parts = line.Split('|');

                    // Backslashes are turned into slashes so keys match the form
                    // BuildLocalFileList produces.
                    string path = parts[0].Trim().Replace("\\", "/");

                    list[path] = new FileEntry
                    {
                        Date = DateTime.Parse(parts[1]),
                        Size = long.Parse(parts[2])
                    };
                }
            }
            catch
            {
                // This message box runs on the calling thread and waits for OK before Publish goes
                // on.
                System.Windows.Forms.MessageBox.Show("The file list is not available in the cloud.\n\nA new file list will be created and all files will be uploaded.\n\nThis process may take some time.\nYou will be notified once the upload is complete.", "Upload", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }

            return list;
        }

        //--------------------------------
        static void UploadFileList(string localFolder, Dictionary<string, FileEntry> localFiles, string ftpBase)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var kv in localFiles)
            {
                sb.AppendLine(
                    kv.Key + "|" +
                    kv.Value.Date.ToString("yyyy-MM-ddTHH:mm:ss") + "|" +
                    kv.Value.Size
                );
            }

            string tempFile = Path.Combine(localFolder, "filelist.txt");
            File.WriteAllText(tempFile, sb.ToString());

            UploadFile(tempFile, ftpBase + "/filelist.txt");
        }

        static void CreateFtpDirectoryTree(string ftpBase, string relativeFolder)
        {
            string[] folders = relativeFolder.Split('/');
            // Trimming the trailing slash avoids a double slash when each segment is appended.
            string path = ftpBase.TrimEnd('/');

            foreach (string folder in folders)
            {
                path += "/" + folder;

                if (!FtpDirectoryExists(path))
                {
                    FtpWebRequest req = (FtpWebRequest)WebRequest.Create(path);
                    req.Method = WebRequestMethods.Ftp.MakeDirectory;
                    req.Credentials = new NetworkCredential(ftpUser, ftpPass);
                    req.UsePassive = true;

                    // GetResponse sends the command; disposing the response closes the control
                    // exchange.
                    using (req.GetResponse()) { }

                    Console.WriteLine("Created folder: " + path);
                }
                else
                {
                    Console.WriteLine("Folder exists: " + path);
                }
            }
        }
        /// <summary>
        /// Treats a successful directory listing as proof the folder exists. Any exception gives
        /// false, including login or network errors, and the caller then tries to create the
        /// folder.
        /// </summary>
        static bool FtpDirectoryExists(string url)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Credentials = new NetworkCredential(ftpUser, ftpPass);
                request.UsePassive = true;

                using (request.GetResponse())
                {
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true only if the whole file was written and the server's response was received;
        /// any exception is logged to the console and returns false. Publish then keeps the file
        /// out of the new list.
        /// </summary>
        static bool UploadFile(string localFile, string ftpUrl)
        {
            
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpUrl);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential(ftpUser, ftpPass);
                request.UseBinary = true;
                request.UsePassive = true;

                // The whole file is read into memory before it is sent.
                byte[] bytes = File.ReadAllBytes(localFile);

                using (Stream s = request.GetRequestStream())
                    s.Write(bytes, 0, bytes.Length);

                // Getting the response after the request stream is closed completes the transfer.
                // An error reply from the server surfaces here as an exception.
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Upload Error");
                Console.WriteLine(ex.ToString());
                return false;
            }
        }



    }
    /// <summary>
    /// One file's record in both lists: last write time in local time, and size in bytes.
    /// </summary>
    public class FileEntry
    {
        public DateTime Date;
        public long Size;
    }

    //----------------------------------
    public class Class_ItemOptions
    {
        public bool Yes_Bool { get; set; }
        public bool No_Bool { get; set; }
        public string ItemOptionName { get; set; }
        public string ItemOptionValue1 { get; set; }
        public string ItemOptionValue2 { get; set; }
    } // End of Class
    //----------------------------------
    public class Class_References
    {
        public static bool UpdateChk { get; set; } = true;
        public static List<string> UpdatefileList = new List<string>();

        public static string TranferToDrive { get; set; }
        public static bool escapekeyDownLoad { get; set; } = false;
        public static bool EscapeKey { get; set; }
        public static string SiteID_Access { get; set; }
        public static string SiteID_SQL { get; set; }
        public static string SQLinstance { get; set; }
        public static string Instance_Login { get; set; }
        public static string Instance_PW { get; set; }
        public static string BackupLocation { get; set; }

        public static int backupCount { get; set; }
        public static string AutorunStatus { get; set; }
        public static string BackupSets { get; set; }
        public static string BackupMonths { get; set; }
        public static string BackupDBtype { get; set; }
        public static string BackupPath { get; set; }
        public static int Up_local_count { get; set; }
        public static int Up_cloud_count { get; set; }
        public static int down_local_count { get; set; }
        public static int down_cloud_count { get; set; }
       
        public static string stringtoremove { get; set; }
    } // End of Class
    //----------------------------------

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Window placement is saved under SC_DashBoard, while the update choice is kept under
        /// ZenreRia by MyDialog.
        /// </summary>
        bool AlreadyRunning = false;

        /// <summary>
        /// 9 is the ShowWindow value that restores a minimized window.
        /// </summary>
        private const int SW_RESTORE = 9;
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool AllowSetForegroundWindow(int dwProcessId);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        private Process thisProc;

        /// <summary>
        /// Field initializers run in order, so CreateSubKey makes the key before the read-only
        /// OpenSubKey below opens it.
        /// </summary>
        Microsoft.Win32.RegistryKey Reg_Save = Registry.CurrentUser.CreateSubKey("Software\\SC_Modules" + "\\" + "SC_DashBoard");
        Microsoft.Win32.RegistryKey Reg_Get = Registry.CurrentUser.OpenSubKey("Software\\SC_Modules" + "\\" + "SC_DashBoard");
        readonly string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;
        bool update_bool = false;

        public MainWindow()
        {

            // These are static events, so each page raises them without holding a reference to
            // this window. Back, Exit and the Start page's buttons all route through here.
            MyDialog.Evn_TriggerUpdate += Download_Version;
            Page_1_Start.Evn_Exit += ExitThis;
            Page_2_Transfer.Evn_Exit += ExitThis;
            Page_3_Browse.Evn_Exit += ExitThis;
            Page_4_Backups.Evn_Exit += ExitThis;
            Page_5_Install.Evn_Exit += ExitThis;
            Page_6_Advance.Evn_Exit += ExitThis;
            Page_7_UpdateSW3.Evn_Exit += ExitThis;

            Page_2_Transfer.Evn_Back += Page_1;
            Page_3_Browse.Evn_Back += Page_1;
            Page_4_Backups.Evn_Back += Page_1;
            Page_5_Install.Evn_Back += Page_1;
            Page_6_Advance.Evn_Back += Page_1;
            Page_7_UpdateSW3.Evn_Back += Page_1;

            Page_1_Start.Evn_StartPage2 += Page_2;
            Page_1_Start.Evn_StartPage3 += Page_3;
            Page_1_Start.Evn_StartPage4 += Page_4;
            Page_1_Start.Evn_StartPage5 += Page_5;
            Page_1_Start.Evn_StartPage6 += Page_6;
            Page_1_Start.Evn_StartPage7 += Page_7;

            //---------Check for already running------
            thisProc = Process.GetCurrentProcess();
            string processName = thisProc.ProcessName;

            // The process name is compared, so any process with the same executable name counts as
            // a running instance.
            var p1 = System.Diagnostics.Process.GetProcessesByName(processName);

            if (p1.Length > 1) //using p1.Length instead because, I just need to know if exists more than one or not. 
            {
                Process newestProcess = p1.OrderByDescending(p => p.StartTime).FirstOrDefault();
                // The earliest-started instance is the one brought forward. It is restored first
                // so SetForegroundWindow acts on a visible window.
                System.Diagnostics.Process firstStartedProcess = p1.OrderBy(p => p.StartTime).First();

                IntPtr h = firstStartedProcess.MainWindowHandle;

                ShowWindow(h, SW_RESTORE);
                AllowSetForegroundWindow(firstStartedProcess.Id);
                SetForegroundWindow(h);
                thisProc = newestProcess;
                this.Close();
                // This instance only brings the running one to the front; it ends here, before
                // its update checks run and before the closed window would be shown.
                Environment.Exit(0);
            }
            else
            {
                Console.WriteLine("Process " + processName + " not found.");
            }
            //-------END CHECK ALREADY RUNNING

           InitializeComponent();
            // InitializeComponent has to run before Title, size and state are set, because the
            // XAML would otherwise overwrite them.
            this.Title = "ZenreRia     Version:" + AssemblyVersion;
            //---------------------- Registry Check------------------------ 
            if (Reg_Get.GetValue("width") == null)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.WindowState = WindowState.Normal;
                Reg_Save.SetValue("width", this.Width);
                Reg_Save.SetValue("height", this.Height);
                Reg_Save.SetValue("state", "normal");
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (Reg_Get.GetValue("state").ToString() == "max")
                {
                    this.WindowState = WindowState.Maximized;
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                }
                this.Width = Convert.ToDouble(Reg_Get.GetValue("width"));
                this.Height = Convert.ToDouble(Reg_Get.GetValue("height"));
            }
            //---------------------- End of Registry Check------------------------ 

            Remove_OldUpdates();
            // MyDialog stores the user's choice under SC_Modules\ZenreRia; no value means check.
            Class_References.UpdateChk = (Registry.CurrentUser.OpenSubKey("Software\\SC_Modules" + "\\" + "ZenreRia")?.GetValue("UpdateCheck") ?? "true").ToString() == "true";
            // When the stored value is "false", no check runs at startup; the menu item still
            // calls Check_Version directly.
            if (Class_References.UpdateChk)
            {
                Check_Version();
            }
        }

        /// <summary>
        /// The announcement file is downloaded once per assembly version. The registry flag is
        /// written only after a successful download, so a failed attempt is repeated at the next
        /// start.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Reg_Get.GetValue(AssemblyVersion + "_Read_Message") == null)
            {
                try
                {
                    WebClient web = new WebClient();
                    web.DownloadFile(@"https://www.vendor.example/Downloads/ZenreRia/message.txt", ApplicationDir + "\\message.txt");
                    Reg_Save.SetValue(AssemblyVersion + "_Read_Message", "true");
                }
                catch (WebException)
                {
                    // Offline: the message is fetched at a later start.
                }
            }

            PageFrame.Content = new Page_1_Start();
        }

        private void MenuItem_CheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            Check_Version();
        }

        /// <summary>
        /// Each navigation builds a new page, so any state a page held is not kept when the user
        /// comes back to it.
        /// </summary>
        void Page_1()
        {
            PageFrame.Content = new Page_1_Start();
        }

        void Page_2()
        {
            PageFrame.Content = new Page_2_Transfer();
        }

        void Page_3()
        {
            PageFrame.Content = new Page_3_Browse();
        }

        void Page_4()
        {
            PageFrame.Content = new Page_4_Backups();
        }
        void Page_5()
        {
            PageFrame.Content = new Page_5_Install();
        }
        void Page_6()
        {
            PageFrame.Content = new Page_6_Advance();
        }
        void Page_7()
        {
            PageFrame.Content = new Page_7_UpdateSW3();
        }

        void ExitThis()
        {
            this.Close();
        }

        public string AssemblyVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Compares the remote version with this assembly's version from the left, stopping at the
        /// first part that differs. Any exception ends the check silently with no dialog: network
        /// errors, fewer than four parts, or non-numeric text.
        /// </summary>
        private void Check_Version()
        {
            //-------------------- Software check --------------------------
            try
            {
                HttpWebRequest WEB_CONNECT = (HttpWebRequest)HttpWebRequest.Create("https://www.vendor.example/Downloads/ZenreRia/version.txt");
                WEB_CONNECT.UserAgent = "Hej";
                string[] currentSplit;
                string[] versionArray = AssemblyVersion.Split('.');
                update_bool = false;
                System.Net.WebResponse response;
                response = WEB_CONNECT.GetResponse();
                Stream openRead;
                openRead = response.GetResponseStream();
                using (StreamReader sr = new StreamReader(openRead))
                {
                    String txt = sr.ReadToEnd();
                    currentSplit = txt.Split('.');
                }

                for (int i = 0; i < 4; i++)
                {
                    if (Convert.ToInt32(currentSplit[i]) > Convert.ToInt32(versionArray[i]))
                    {
                        update_bool = true;
                        break;
                    }
                    else if (Convert.ToInt32(versionArray[i]) > Convert.ToInt32(currentSplit[i]))
                    {
                        break;
                    }
                }

                if (update_bool)
                {
                    // The dialog is modeless; the actual download starts only if the user picks
                    // Yes there.
                    MyDialog newMes = new MyDialog();
                    newMes.Show();
                }
            }
            catch (Exception)
            {
            }
            //-------------------- End of Software check --------------------------
        }

        /// <summary>
        /// Removes the update files Download_Version leaves in the application folder, including
        /// partial ones from an interrupted download.
        /// </summary>
        void Remove_OldUpdates()
        {
            string applicationrun = System.AppDomain.CurrentDomain.BaseDirectory;

            if (System.IO.File.Exists(applicationrun + "\\Update_Program.exe"))
            {
                System.IO.File.Delete(applicationrun + "\\Update_Program.exe");
            }

            if (System.IO.File.Exists(applicationrun + "\\ZenreRia.zip"))
            {
                System.IO.File.Delete(applicationrun + "\\ZenreRia.zip");
            }

            if (System.IO.File.Exists(applicationrun + "\\ZenreRia.001"))
            {
                System.IO.File.Delete(applicationrun + "\\ZenreRia.001");
            }

            if (System.IO.File.Exists(applicationrun + "\\info.txt"))
            {
                System.IO.File.Delete(applicationrun + "\\info.txt");
            }
        }

        /// <summary>
        /// Handles MyDialog's Yes: it downloads the archive, the updater and info.txt into the
        /// application folder, starts the updater, and closes this window. The downloads are
        /// synchronous, so the UI waits with the wait cursor.
        /// </summary>
        void Download_Version()
        {
            this.Cursor = Cursors.Wait;

            string saveFolder = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                WebClient webSc = new WebClient();
                webSc.DownloadFile("https://www.vendor.example/Downloads/ZenreRia/ZenreRia.zip", saveFolder + "\\ZenreRia.zip");

                WebClient web = new WebClient();
                web.DownloadFile(@"https://www.vendor.example/Downloads/Update/Update_Program.exe", saveFolder + "\\Update_Program.exe");

                WebClient webInfo = new WebClient();
                webInfo.DownloadFile(@"https://www.vendor.example/Downloads/ZenreRia/info.txt", saveFolder + "\\info.txt");
            }
            catch (WebException)
            {
                this.Cursor = Cursors.Arrow;
                MessageBox.Show("Unable to download the update.\nPlease check your internet connection and try again.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (System.IO.File.Exists(saveFolder + "\\Update_Program.exe"))
            {
                Process.Start(saveFolder + "\\Update_Program.exe");
            }
            this.Cursor = Cursors.Arrow;
            this.Close();
        }

        /// <summary>
        /// Width and Height are saved on every size change, including the change made by
        /// maximizing.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Reg_Save.SetValue("width", this.Width);
            Reg_Save.SetValue("height", this.Height);
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                Reg_Save.SetValue("state", "max");
            }
            else
            {
                Reg_Save.SetValue("state", "normal");
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The connection is checked before the modal download window opens, so an offline user
        /// gets a message instead.
        /// </summary>
        private void MenuItem_UpdateFiles_Click(object sender, RoutedEventArgs e)
        {
            if(HasInternet())
            {
                Window_DownloadDocs windowUp = new Window_DownloadDocs
                {
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                windowUp.ShowDialog();
            }
            else
            {
                MessageBox.Show("Unable to connect to the update server.\nPlease check your internet connection and try again.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Builds a small modal password prompt in code. It returns the typed text only when it
        /// equals value1 or value2, and "" when the window is closed any other way. A wrong entry
        /// keeps the window open with the text selected.
        /// </summary>
        public static string ShowInput(string title, string prompt, string value1, string value2)
        {
            Window window = new Window
            {
                Title = title,
                Width = 300,
                Height = 150,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            StackPanel panel = new StackPanel
            {
                Margin = new Thickness(10)
            };
            TextBlock label = new TextBlock
            {
                Margin = new Thickness(0, 0, 0, 10),
                Text = prompt,
            };

            PasswordBox input = new PasswordBox();
            Button okButton = new Button
            {
                Content = "OK",
                Style = (Style)Application.Current.Resources["ButtonStyler"],
                Width = 60,
                Height = 30,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Right,
            };

            // Both the OK button and the Return key call this local function, which captures input
            // and window. Setting DialogResult closes the modal window.
            void ok()
            {
                string passValue = input.Password;
                if(passValue == value1 || passValue == value2)
                {
                    window.DialogResult = true;
                }
                else
                {
                    MessageBox.Show("Invalid Password. Please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    input.Focus();
                    input.SelectAll();
                }
            }
            okButton.Click += (s, e) => ok();
            input.KeyDown += (s, e) => { if (e.Key == Key.Return) ok(); };
            panel.Children.Add(label);
            panel.Children.Add(input);
            panel.Children.Add(okButton);
            window.Content = panel;

            window.Loaded += (s, e) => input.Focus();

            return window.ShowDialog() == true ? input.Password : "";
        }
        private void MenuItem_UploadFiles_Click(object sender, RoutedEventArgs e)
        {
            Window_UpdateDocs windowUp = new Window_UpdateDocs
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            windowUp.ShowDialog();
        }

        /// <summary>
        /// A right-click on the menu item asks for the upload password. On success it makes the
        /// upload menu item visible for the rest of this session and opens the upload window.
        /// </summary>
        private void MenuItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            string pass = ShowInput("Password", "Enter Upload Password:", "<UPLOAD_PASSWORD_1>", "<UPLOAD_PASSWORD_2>");
            if (pass == "<UPLOAD_PASSWORD_2>" || pass == "<UPLOAD_PASSWORD_1>")
            {
                mnu_Upload.Visibility = Visibility.Visible;
                Window_UpdateDocs windowUp = new Window_UpdateDocs
                {
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                windowUp.ShowDialog();
            }
        }
        /// <summary>
        /// Sends one ping with a 2000 ms timeout; anything but a successful reply, or any
        /// exception, gives false.
        /// </summary>
        public static bool HasInternet()
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    var reply = ping.Send("vendor.example", 2000);
                    return reply.Status == System.Net.NetworkInformation.IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }
    }

    public partial class MyDialog : Window
    {
        public static event EventHandler Evn_TriggerUpdate;
        /// <summary>
        /// The key is created before the read-only key below opens it. MainWindow reads
        /// "UpdateCheck" from this key at startup.
        /// </summary>
        Microsoft.Win32.RegistryKey Reg_Save = Registry.CurrentUser.CreateSubKey("Software\\SC_Modules" + "\\" + "ZenreRia");
        Microsoft.Win32.RegistryKey Reg_Get = Registry.CurrentUser.OpenSubKey("Software\\SC_Modules" + "\\" + "ZenreRia");

        public MyDialog()
        {
            InitializeComponent();
            this.txt_dialogMessage.Text = "An update for ZenreRia is available. Select Yes to upgade to the latest version";
            // The checkbox starts from the shared flag, which reflects the registry value read at
            // startup.
            if (Class_References.UpdateChk)
            {
                this.chk_UpdateCheck.IsChecked = true;
                this.chk_UpdateCheck.Content = "Automatically check for updates";
            }
            else
            {
                this.chk_UpdateCheck.IsChecked = false;
                this.chk_UpdateCheck.Content = "Never check for updates";
            }
        }

        private void btn_Yes_Message_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // The handler in MainWindow downloads and closes the main window before this dialog
            // closes.
            Evn_TriggerUpdate.Invoke();
            this.Cursor = Cursors.Arrow;
            this.Close();
        }

        private void btn_No_Message_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The choice is applied to the shared flag at once and saved as the text "true" or
        /// "false", the form the MainWindow constructor compares against.
        /// </summary>
        private void chk_AutoUpdate_Click(object sender, RoutedEventArgs e)
        {
            Class_References.UpdateChk = this.chk_UpdateCheck.IsChecked == true;
            if (this.chk_UpdateCheck.IsChecked == true)
            {
                Reg_Save.SetValue("UpdateCheck", "true");
                this.chk_UpdateCheck.Content = "Automatically check for updates";
            }
            else
            {
                Reg_Save.SetValue("UpdateCheck", "false");
                this.chk_UpdateCheck.Content = "Never check for updates";
            }
        }
    }


} // End of Name Space
