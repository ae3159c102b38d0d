/*
 * A window that counts the publishable files under the application directory and, on Start, passes
 * that directory and an FTP address to SmartPublisher.Publish. The constructor subscribes to three
 * static SmartPublisher events, and Get_FileCount sets the shared Up_local_count that sizes the
 * progress bar and the total label. During publishing, the events raise the copied, replaced and
 * skipped counters on the UI thread. After Publish returns, a message box is shown and any
 * filelist.txt in the directory is deleted, with errors ignored.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace ZenreRia
{
    public partial class Window_UpdateDocs : Window
    {
        private int PBar_Count = 0;
        private int Skipped_Count = 0;
        private int Upload_Count = 0;
       
        /// <summary>
        /// Removing a trailing backslash lets ApplicationDir + "\\filelist.txt" form a path with a
        /// single separator.
        /// </summary>
        private string ApplicationDir = AppContext.BaseDirectory.TrimEnd('\\');

        public Window_UpdateDocs()
        {
            InitializeComponent();
            // These static event handlers are added per window and removed when it closes.
            SmartPublisher.evn_TriggerFileCount += PbarCount_Trigger;
            SmartPublisher.evn_TriggerUploadCount += UploadCount_Trigger;
            SmartPublisher.evn_TriggerSkippedCount += SkippedCount_Trigger;
            Closed += (s, e) =>
            {
                SmartPublisher.evn_TriggerFileCount -= PbarCount_Trigger;
                SmartPublisher.evn_TriggerUploadCount -= UploadCount_Trigger;
                SmartPublisher.evn_TriggerSkippedCount -= SkippedCount_Trigger;
            };
            // Reset first because Get_FileCount adds to this static value rather than assigning
            // it.
            Class_References.Up_local_count = 0;
          
           Get_FileCount();
            lbl_total.Content = Class_References.Up_local_count;
            PBar.Minimum = 0;
            // The maximum equals the filtered file count, so the bar is full once
            // evn_TriggerFileCount has fired that many times.
            PBar.Maximum = Class_References.Up_local_count;
            PBar_Count = 0;
            lbl_copied.Content = 0;
            PBar.Value = 0;
            Skipped_Count = 0;
            Upload_Count = 0;
        }


        private void btn_Start_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("App dir "+ApplicationDir);
            PBar_Count = 0;
            lbl_copied.Content = 0;
            PBar.Value = 0;
            Skipped_Count = 0;
            Upload_Count = 0;
            lbl_skipped.Content = 0;
            lbl_replaced.Content = 0;
            // The message box and the filelist.txt cleanup run only after Publish returns.
            SmartPublisher.Publish(ApplicationDir, "ftp://www.vendor.example");
            MessageBox.Show("File upload completed", "Upload", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            if(File.Exists(ApplicationDir+ "\\filelist.txt"))
            {
                // Any exception from the delete is swallowed, so a locked file does not end the
                // click handler.
                try
                {
                    File.Delete(ApplicationDir + "\\filelist.txt");
                }
                catch { };
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// One file event both advances the bar and updates lbl_copied with the same count.
        /// </summary>
        public void PbarCount_Trigger()
        {
            this.Dispatcher.Invoke(() =>
            {
                PBar_Count++;
                lbl_copied.Content = PBar_Count;            
                PBar.Value = PBar_Count;
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        public void UploadCount_Trigger()
        {
            this.Dispatcher.Invoke(() =>
            {
                Upload_Count++;
                lbl_replaced.Content = Upload_Count;
                

            }, System.Windows.Threading.DispatcherPriority.Background);
        }
        public void SkippedCount_Trigger()
        {
            this.Dispatcher.Invoke(() =>
            {
                Skipped_Count++;
                lbl_skipped.Content = Skipped_Count;


            }, System.Windows.Threading.DispatcherPriority.Background);
        }


        /// <summary>
        /// Counts files under ApplicationDir recursively, leaving out filelist.txt, desktop.ini,
        /// names beginning with "~", .tmp and .log files and the two named executables; for
        /// example, "~lock.docx" and "run.log" are not counted.
        /// </summary>
        void Get_FileCount()
        {
            var root = ApplicationDir;

            var files = Directory.GetFiles(root, "*.*", SearchOption.AllDirectories)
                                 .Where(f =>
                                 {
                                     var name = Path.GetFileName(f);
                                     return !name.Equals("filelist.txt", StringComparison.OrdinalIgnoreCase)
                                         && !name.Equals("desktop.ini", StringComparison.OrdinalIgnoreCase)
                                         && !name.StartsWith("~")
                                         && !name.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase)
                                         &&!name.Equals("ZenreRia.exe", StringComparison.OrdinalIgnoreCase)
                                         && !name.Equals("SC_BackupFiles.exe", StringComparison.OrdinalIgnoreCase)
                                         &&!name.EndsWith(".log", StringComparison.OrdinalIgnoreCase);
                                 })
                                 .ToArray();

            Class_References.Up_local_count += files.Length;
        }
    }
}
