/*
 * A window that compares a remote file list with the files under the application directory and
 * lists each one that needs updating. The constructor subscribes to the static CloudUpdater events
 * and fills the list through GetFilesToUpdate. Clicking a row or the select-all box toggles
 * Yes_Bool. Start writes each ticked row as a "path|modified|size" entry into the shared
 * Class_References.UpdatefileList and then calls CloudUpdater.Update. The event handlers then
 * advance the progress bar, remove finished rows and lower the counts, and the done event reports
 * the result from the count still selected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreRia
{
    public partial class Window_DownloadDocs : Window
    {
        /// <summary>
        /// Counts evn_TriggerFileCount events and drives PBar.Value; it is reset to 0 in the
        /// constructor and on each Start.
        /// </summary>
        private int PBar_Count = 0;
        private int UptoDate_Count = 0;
        /// <summary>
        /// Counts evn_TriggerDownloadCount events; its value is shown in lbl_replaced.
        /// </summary>
        private int Download_Count = 0;
      
        /// <summary>
        /// The root that BuildLocalFileList scans; its length is cut from each full path to form
        /// relative keys, so it must be a prefix of every path Directory.GetFiles returns.
        /// </summary>
        private string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;
       
        public Window_DownloadDocs()
        {
            // Must run before any named control such as LVapps or PBar is touched below.
            InitializeComponent();
            // These are static events, so each window instance adds its own handlers and removes
            // them when it closes.
            CloudUpdater.evn_TriggerFileCount += PbarCount_Trigger;
            CloudUpdater.evn_TriggerDownloadCount += DownloadCount_Trigger;
            CloudUpdater.evn_TriggerUptoDateCount += UptoDateCount_Trigger;
            CloudUpdater.evn_TriggerUpdateDone += UpDateDone_Trigger;
            Closed += (s, e) =>
            {
                CloudUpdater.evn_TriggerFileCount -= PbarCount_Trigger;
                CloudUpdater.evn_TriggerDownloadCount -= DownloadCount_Trigger;
                CloudUpdater.evn_TriggerUptoDateCount -= UptoDateCount_Trigger;
                CloudUpdater.evn_TriggerUpdateDone -= UpDateDone_Trigger;
            };

            Class_References.down_local_count = 0;
             // Fills LVapps, the labels and PBar.Maximum; the resets that follow leave Maximum as
             // GetFilesToUpdate set it.
             GetFilesToUpdate();
            PBar.Minimum = 0;
            PBar_Count = 0;
            PBar.Value = 0;
            UptoDate_Count = 0;
            Download_Count = 0;
            // With nothing to update, Start stays disabled, so CloudUpdater.Update is never called
            // with an empty list from here.
            if (LVapps.Items.Count == 0)
            {
                btn_Start.IsEnabled = false;
            }
        }


        public void PbarCount_Trigger()
        {
            // Invoke marshals the change onto the UI thread at Background priority and blocks the
            // raising thread until the lambda has run.
            this.Dispatcher.Invoke(() =>
            {
                PBar_Count+=1;
                PBar.Value = PBar_Count;
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Removes the row whose FilePath equals Class_References.stringtoremove, ignoring case,
        /// then lowers lbl_Selected and lbl_total by one each and raises Download_Count; for
        /// example, labels of 5 and 7 become 4 and 6. A lbl_Selected of 0 is what
        /// UpDateDone_Trigger reads as completed.
        /// </summary>
        public void DownloadCount_Trigger()
        {
            // Go backwards from the end and remove the downloaded entry.
            for (int i = LVapps.Items.Count - 1; i >= 0; i--)
            {
                if (LVapps.Items[i] is Class_AppOption app &&
                    string.Equals(app.FilePath, Class_References.stringtoremove, StringComparison.OrdinalIgnoreCase))
                {
                    LVapps.Items.RemoveAt(i);
                    // Rows come from a case-insensitive dictionary, so at most one row can match,
                    // and the scan stops once it is removed.
                    break;
                }
            }

            // Force the ListView to refresh after the item removal
            LVapps.Items.Refresh();

            // Update the label on the UI thread and increment download count
            this.Dispatcher.Invoke(() =>
            {
                // The labels hold text, so Convert.ToInt32 parses them back before the
                // subtraction.
                lbl_Selected.Content = (Convert.ToInt32(lbl_Selected.Content) - 1).ToString();
                lbl_total.Content = (Convert.ToInt32(lbl_total.Content) - 1).ToString();
                Download_Count++;
                lbl_replaced.Content = Download_Count;
            }, System.Windows.Threading.DispatcherPriority.Background);
        }


        public void UptoDateCount_Trigger()
        {
            this.Dispatcher.Invoke(() =>
            {
                UptoDate_Count++;
          
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// A row click toggles the row's Yes_Bool rather than only selecting it, and unticking any
        /// row clears the select-all box.
        /// </summary>
        private void LVapps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Class_AppOption p = LVapps.SelectedItem as Class_AppOption;
            if (p == null) return;
            p.Yes_Bool = (!p.Yes_Bool);
            if (!p.Yes_Bool) chk_SelectAll.IsChecked = false;
            // Class_AppOption raises no change notification, so the list has to be refreshed to
            // redraw the ticks.
            LVapps.Items.Refresh();
            Count_Selected();

        }
       
        /// <summary>
        /// Adds a pre-ticked row for each cloud file that is missing locally or whose size differs
        /// or whose timestamp is 5 seconds or more apart from the local copy; .pptx, .docx, .potx
        /// and .dotx files are skipped.
        /// </summary>
        private void GetFilesToUpdate()
        {
          
            var cloudFiles = LoadCloudFileList();

            var localFiles = BuildLocalFileList(ApplicationDir);

            Console.WriteLine("Cloud files:");

            foreach (var f in cloudFiles)
                Console.WriteLine(f.Key);
            Console.WriteLine("");
            Console.WriteLine("Local files:");
            foreach (var f in localFiles)
                Console.WriteLine(f.Key);


            foreach (var kvp in cloudFiles)
            {
                string filepath = kvp.Key;
                DateTime cloudModified = kvp.Value.Date;
                long cloudSize = kvp.Value.Size;
                // Starts as true, so a cloud file with no local copy is always listed.
                bool needsUpdate = true;
                // Skip Office documents and templates
                if (
             filepath.EndsWith(".pptx", StringComparison.OrdinalIgnoreCase) ||      // PowerPoint presentations
             filepath.EndsWith(".docx", StringComparison.OrdinalIgnoreCase) ||      // Word documents
             filepath.EndsWith(".potx", StringComparison.OrdinalIgnoreCase) ||      // PowerPoint Templates
             filepath.EndsWith(".dotx", StringComparison.OrdinalIgnoreCase)        // Word Templates 
         )

                {
                    Console.WriteLine("File blocked - "+filepath);
                    continue;
                }
                // Check if file exists locally
                if (localFiles.TryGetValue(filepath, out var localEntry))
                {
                    // Example: a cloud file of 1024 bytes at 10:00:00 and a local copy of 1024
                    // bytes at 10:00:03 differ by 3 s and count as up to date; a local copy at
                    // 10:00:06 or of 1000 bytes is listed.
                    if (localEntry.Size == cloudSize && Math.Abs((localEntry.Date - cloudModified).TotalSeconds) < 5)
                    {
                        needsUpdate = false; // up to date
                    }
                }

                if (needsUpdate)
                {
                    // Modified is DateTime.ToString in the current culture, and Start later sends
                    // this text on in the update entry.
                    LVapps.Items.Add(new Class_AppOption() { Yes_Bool = true, FilePath = kvp.Key, Modified = kvp.Value.Date.ToString(), Size = kvp.Value.Size.ToString() });
                }
                // These updates run inside the loop, so they hold the final count only after the
                // last cloud entry; with an empty cloud list the loop never runs and the labels
                // keep their XAML values.
                lbl_total.Content =  LVapps.Items.Count.ToString();
                lbl_Selected.Content = LVapps.Items.Count.ToString();
                PBar.Maximum = LVapps.Items.Count;
                if (LVapps.Items.Count == 0)
                {
                    lbl_UpdateInfo.Content = "No updates available for download.";
                    
                }
                else
                {
               lbl_UpdateInfo.Content = "Uppdates are available for download.";
                }
            }
      }
        /// <summary>
        /// Recounts the ticked rows and sets both lbl_Selected and PBar.Maximum, so Start's maximum
        /// matches the selection.
        /// </summary>
        private void Count_Selected()
        {
            int count = 0;
            foreach (var item in LVapps.Items)
            {
                if (item is Class_AppOption app && app.Yes_Bool)
                {
                    count++;
                }
            }

            lbl_Selected.Content = count.ToString();
            PBar.Maximum = count;
        
        }


        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btn_Start_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            Class_References.escapekeyDownLoad = false;
            PBar.Value = 0;
            PBar_Count = 0;
            UptoDate_Count = 0;
            Download_Count = 0;
            lbl_status.Content = "Busy with update!";
            lbl_replaced.Content = 0;
            // lbl_Selected holds the ticked-row count, kept in step by Count_Selected and
            // GetFilesToUpdate.
            PBar.Maximum = Convert.ToInt32(lbl_Selected.Content);
            // UpdatefileList is shared static state, so it is cleared to keep entries from an
            // earlier run out of this one.
            Class_References.UpdatefileList.Clear();
            string appdir = AppDomain.CurrentDomain.BaseDirectory;

            foreach(Class_AppOption it in LVapps.Items)
            {
                if (it.Yes_Bool == true)
                {
                    // Uses the same pipe-separated layout as the lines LoadCloudFileList parses.
                    Class_References.UpdatefileList.Add(it.FilePath + "|" + it.Modified + "|" + it.Size);
                }
            }

            foreach(var it in Class_References.UpdatefileList)
            {
                Console.WriteLine(it);
            }
            // The files to fetch are passed through the static UpdatefileList, so it must be
            // filled before this call.
            CloudUpdater.Update(appdir);
        }

        /// <summary>
        /// Reads IsChecked instead of assuming a state, so the one handler sets every row to match
        /// the box; each item is cast to Class_AppOption.
        /// </summary>
        private void chk_SelectAll_Checked(object sender, RoutedEventArgs e)
        {

            if (chk_SelectAll.IsChecked == true)
            {
                foreach (var item in LVapps.Items)
                {
                    Class_AppOption app = item as Class_AppOption;
                    app.Yes_Bool = true;
                }
            }
            else
            {
                foreach (var item in LVapps.Items)
                {
                    Class_AppOption app = item as Class_AppOption;
                    app.Yes_Bool = false;
                }
            }
            LVapps.Items.Refresh();
            Count_Selected();

        }
        /// <summary>
        /// If ticked rows remain that no download event removed, the run is reported as stopped;
        /// for example, 3 selected and 2 downloaded leaves 1 and shows "Update Stopped!".
        /// </summary>
        private void UpDateDone_Trigger()
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            if (Convert.ToInt32(lbl_Selected.Content) > 0)
            {
                lbl_status.Content = "Update Stopped!";
            }
            else
            {
                lbl_status.Content = "Update Completed!";
            }
               lbl_status.Visibility = Visibility.Visible;
           
        }
        /// <summary>
        /// Maps each file under folder to its relative path with forward slashes, e.g. "C:\App\"
        /// plus "C:\App\docs\a.pdf" gives "docs/a.pdf", with LastWriteTime and Length as the entry.
        /// </summary>
        static Dictionary<string, FileEntryDown> BuildLocalFileList(string folder)
        {
            var dict = new Dictionary<string, FileEntryDown>(StringComparer.OrdinalIgnoreCase);
            // Get all files recursively
            string[] files = Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories);
            foreach (var file in files)
            {
                Console.WriteLine( file);
               var relative = file.Substring(folder.Length)
                .TrimStart('\\', '/')
                .Replace("\\", "/"); // Cloud uses forward slashes

                FileInfo info = new FileInfo(file);

                FileEntryDown entry =new FileEntryDown();
                entry.Date = info.LastWriteTime;
                entry.Size = info.Length;
                dict[relative] = entry;
            }

            return dict;
        }
        /// <summary>
        /// Downloads the remote list and parses each "path|timestamp|size" line; splitting on both
        /// '\n' and '\r' with RemoveEmptyEntries handles CRLF endings, and a later duplicate path
        /// overwrites an earlier one.
        /// </summary>
        static Dictionary<string, FileEntryDown> LoadCloudFileList()
        {
            // Dictionary: relativePath -> (DateTime modified, long size)
            var dict = new Dictionary<string, FileEntryDown>(StringComparer.OrdinalIgnoreCase);
            WebClient downloader = new WebClient();
            string text = downloader.DownloadString("https://www.vendor.example/Downloads/Docs_USB/filelist.txt");    // e.g. "filelist.txt"
           
                var lines = text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    var parts = line.Split('|');
                // Normalize relative path: cloud list uses forward slashes.
                FileEntryDown file = new FileEntryDown();
                // Parse timestamp + size
                file.Date = DateTime.Parse(parts[1]);
                file.Size = long.Parse(parts[2]);
                 // Trimming and turning backslashes into slashes makes the key match the form
                 // BuildLocalFileList produces.
                 string rel = parts[0].Trim().Replace("\\", "/");
                    dict[rel] = file;
                }
            
          
            return dict;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {

                // Sets the shared flag that Start clears to false before each run.
                Class_References.escapekeyDownLoad = true;
                lbl_status.Content = "Update stopped!";
            }
        }
    }
}
