/*
 * Page that lets the user tick which of five update groups to apply, then applies the ticked ones
 * in list order when Update is clicked. Four of the groups extract a named zip from the folder
 * found at construction into a shared temp folder, copy its top-level files over a target folder
 * if that folder exists, and delete the temp folder. The help group copies a folder tree from the
 * application directory instead. A progress bar advances once per row. updateCount and the temp
 * folder are shared by every update, so runs must not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreRia
{
    /// <summary>
    /// Interaction logic for Page_7_UpdateSW3.xaml
    /// </summary>
    public partial class Page_7_UpdateSW3 : Page
    {
        public static event EventHandler Evn_Exit;
        public static event EventHandler Evn_Back;
        /// <summary>
        /// Like the other events here, this event is static and shared by all instances of the
        /// page.
        /// </summary>
        public static event EventHandler Event_TriggerPBar;

        /// <summary>
        /// Read only by Update_Help, as the root of the help source folder.
        /// </summary>
        private string AppCurrentLoc = AppDomain.CurrentDomain.BaseDirectory;
        private string ZipLocDir = "";
        /// <summary>
        /// Scratch folder reused by each zip update, which creates it, extracts into it and deletes
        /// it. ZipFile.ExtractToDirectory throws if a file it would write already exists there.
        /// </summary>
        private string TempLocDir = @"c:\Softwin3\TempUpdateFiles";
        /// <summary>
        /// Rows processed in the current run; drives PBar.Value.
        /// </summary>
        private int updateCount = 0;

        public Page_7_UpdateSW3()
        {
            InitializeComponent();
            //initialize progress bar
            PBar.Maximum = 5;
            PBar.Minimum = 0;

            String currentAppPath = AppDomain.CurrentDomain.BaseDirectory;
            String targetFileLocation = @"SW3_Updates";
            // current directory path, target directory
            ZipLocDir = Class_DirectoryFinder.FindDirectory(currentAppPath, targetFileLocation);

            Console.WriteLine(ZipLocDir);
            //load listview
            Load_ItemOptions();
        }

        public void Load_ItemOptions()
        {
            // Each inner list is name, placeholder value and description. Each name must contain
            // the case-sensitive keyword that runUpdates tests for: Config, Database, Access, SQL
            // or Help.
            List<List<string>> options = new List<List<string>>();
            options.Add(new List<string> { "Update Config Files", "-", "Update all files in C:\\Softwin3\\Config\\Default folder" });
            options.Add(new List<string> { "Update Database files", "-", "Update all database files in C:\\Softwin3\\database\\Default folder" });
            options.Add(new List<string> { "Update Access Report files", "-", "Update all MS Access Report files in C:\\Softwin3\\database\\Access folder" });
            options.Add(new List<string> { "Update SQL Report files", "-", "Update all SQL Report files in C:\\Softwin3\\database\\SQL2005 folder" });
            options.Add(new List<string> { "Update Help files", "-", "Update all Help files in C:\\Softwin3\\Help folder" });

            foreach (var item in options)
            {
                // Each row is its own one-element list, which LVapps_MouseUp and runUpdates read
                // through index 0.
                List<Class_ItemOptions> MyItemOptions = new List<Class_ItemOptions>();
                MyItemOptions.Clear();
                MyItemOptions.Add(new Class_ItemOptions
                {
                    Yes_Bool = true,
                    ItemOptionName = item[0],
                    ItemOptionValue1 = item[1],
                    ItemOptionValue2 = item[2],

                });
                LVapps.Items.Add(MyItemOptions);
            }
        }

        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            Evn_Back();
        }

        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            Evn_Exit();
        }
        private void chk_Selected_Click(object sender, RoutedEventArgs e)
        {
                       
        }

        private void LVapps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Clicking a row flips its Yes_Bool, and Refresh redraws the list so the checkbox shows
        /// the new value. No row selected gives index -1, and nothing happens.
        /// </summary>
        private void LVapps_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine(LVapps.SelectedIndex.ToString());
            if (LVapps.SelectedIndex >= 0)
            {
                object selectedItem = LVapps.Items[LVapps.SelectedIndex];

                var items = selectedItem as List<Class_ItemOptions>;
                if (items[0].Yes_Bool)
                {
                    items[0].Yes_Bool = false;
                }
                else
                {
                    items[0].Yes_Bool = true;
                }
                LVapps.Items.Refresh();
            }
        }

        public void trigger()
        {
            
        }

        /// <summary>
        /// The catch resets the cursor and hides the bar because an update that throws leaves the
        /// wait cursor set and the bar visible. async void has no caller to receive the exception,
        /// so it must be handled here.
        /// </summary>
        private async void btn_Update_Click(object sender, RoutedEventArgs e)
        {
            updateCount = 0;
            try
            {
                await runUpdates();
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                PBar.Visibility = Visibility.Hidden;
                MessageBox.Show("Softwin3 update failed!\n" + ex.Message, "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The loop runs on a worker thread over a copy of the rows taken on the UI thread, but
        /// every update method is marshalled back to the UI thread with Invoke. The window
        /// therefore stays blocked while files are copied. A failed update ends the run and
        /// reaches btn_Update_Click.
        /// </summary>
        private async Task runUpdates()
        {
            // The ItemCollection belongs to the UI thread, so it is copied here rather than
            // enumerated from the worker.
            List<object> rows = LVapps.Items.Cast<object>().ToList();
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PBar.Visibility = Visibility.Visible;
                    lbl_PbarStatus.Visibility = Visibility.Hidden;

                    updateCount = 0;
                    PBar.Value = updateCount;
                });

                // Each row is tested against all five keywords in turn, and a row runs only the
                // update whose keyword is in its name. For example, with the second and fourth
                // rows unticked, Config, Access reports and Help run, and the bar still ends at 5.
                foreach (var item in rows)
                {
                    var items = item as List<Class_ItemOptions>;
                    if (items[0].Yes_Bool && items[0].ItemOptionName.Contains("Config"))
                    {
                        Console.WriteLine(items[0].ItemOptionName);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Update_Config();
                        });
                    }

                    if (items[0].Yes_Bool && items[0].ItemOptionName.Contains("Database"))
                    {
                        Console.WriteLine(items[0].ItemOptionName);
                        this.Dispatcher.Invoke(() =>
                        {
                            Update_Databse();
                        });
                    }
                    if (items[0].Yes_Bool && items[0].ItemOptionName.Contains("Access"))
                    {
                        Console.WriteLine(items[0].ItemOptionName);
                        this.Dispatcher.Invoke(() =>
                        {
                            Update_RPT_Access();
                        });
                    }
                    if (items[0].Yes_Bool && items[0].ItemOptionName.Contains("SQL"))
                    {
                        Console.WriteLine(items[0].ItemOptionName);
                        this.Dispatcher.Invoke(() =>
                        {
                            Update_RPT_SQL();
                        });
                    }
                    if (items[0].Yes_Bool && items[0].ItemOptionName.Contains("Help"))
                    {
                        Console.WriteLine(items[0].ItemOptionName);
                        this.Dispatcher.Invoke(() =>
                        {
                            Update_Help();
                        });
                    }

                    // The counter advances for every row, whether or not it is ticked.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        updateCount++;
                        PBar.Value = updateCount;
                    });
                }

                // Skipped when an update throws, so the bar then stays visible until
                // btn_Update_Click hides it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PBar.Visibility = Visibility.Hidden;
                    lbl_PbarStatus.Visibility = Visibility.Visible;
                });

            });

            
        }

        /// <summary>
        /// GetFiles is not recursive, so only the archive's top-level files are copied; subfolders
        /// in the zip are thrown away with the temp folder.
        /// </summary>
        private void Update_Config()
        {
            this.Cursor = Cursors.Wait;
            var tempDir = Directory.CreateDirectory(TempLocDir);
            // An exception here, for example from a missing CONFIG.ZIP, leaves the method before
            // the cursor is reset; btn_Update_Click restores it.
            ZipFile.ExtractToDirectory(ZipLocDir + "\\CONFIG.ZIP", tempDir.FullName);

            // The temp folder is deleted even when the target folder is missing, so the next
            // extraction starts from an empty folder.
            if (Directory.Exists("c:\\Softwin3\\config\\default"))
            {
                //copy and overwrite to config
                foreach (var item in tempDir.GetFiles())
                {
                    // The existence test and the copy spell the folder differently, but Windows
                    // paths are case-insensitive, so both name the same folder. Existing files are
                    // overwritten.
                    File.Copy(item.FullName, "c:\\softwin3\\config\\Default\\" + item.Name, true);
                }
            }
            //Delete zip folder
            Directory.Delete(tempDir.FullName, true);
                
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same steps as Update_Config, with DATABASE.ZIP and the database Default folder as
        /// target.
        /// </summary>
        private void Update_Databse()
        {
            this.Cursor = Cursors.Wait;
            var tempDir = Directory.CreateDirectory(TempLocDir);

            ZipFile.ExtractToDirectory(ZipLocDir + "\\DATABASE.ZIP", tempDir.FullName);

            if (Directory.Exists(@"c:\Softwin3\Database\default"))
            {
                //copy and overwrite to database
                foreach (var item in tempDir.GetFiles())
                {
                    File.Copy(item.FullName, @"c:\softwin3\Database\Default\" + item.Name, true);
                }
            }
            //Delete zip folder
            Directory.Delete(tempDir.FullName, true);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same steps as Update_Config, with REPORTSACCESS.ZIP and the Access reports folder as
        /// target.
        /// </summary>
        private void Update_RPT_Access()
        {
            this.Cursor = Cursors.Wait;
            var tempDir = Directory.CreateDirectory(TempLocDir);
            ZipFile.ExtractToDirectory(ZipLocDir + "\\REPORTSACCESS.ZIP", tempDir.FullName);

            if (Directory.Exists(@"c:\Softwin3\Database\access"))
            {
                //copy and overwrite to access reports
                foreach (var item in tempDir.GetFiles())
                {
                    File.Copy(item.FullName, @"c:\softwin3\Database\access\" + item.Name, true);
                }
            }
            //Delete zip folder
            Directory.Delete(tempDir.FullName, true);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same steps as Update_Config, with REPORTSSQL.ZIP and the sql2005 reports folder as
        /// target.
        /// </summary>
        private void Update_RPT_SQL()
        {
            this.Cursor = Cursors.Wait;
            var tempDir = Directory.CreateDirectory(TempLocDir);

            ZipFile.ExtractToDirectory(ZipLocDir + "\\REPORTSSQL.ZIP", tempDir.FullName);

            if (Directory.Exists(@"c:\Softwin3\Database\sql2005"))
            {
                //copy and overwrite to SQL reports
                foreach (var item in tempDir.GetFiles())
                {
                    File.Copy(item.FullName, @"c:\softwin3\Database\sql2005\" + item.Name, true);
                }
            }
            //Delete zip folder
            Directory.Delete(tempDir.FullName, true);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Unlike the other updates, this one copies from the application's own folder rather than
        /// ZipLocDir and leaves the cursor unchanged. A missing source folder makes GetFiles throw
        /// and fails the run.
        /// </summary>
        private void Update_Help()
        {
            string sourceDirectory = AppCurrentLoc + "\\Solnovan\\SoftWare\\SoftWin3\\Help";
            string destinationDirectory = @"c:\Softwin3\Help";

            CopyDirectory(sourceDirectory, destinationDirectory);
        }

        /// <summary>
        /// Depth-first copy: each level's files are copied with overwrite, then each subfolder is
        /// recreated by name under the destination and copied the same way. For example, Help\a.htm
        /// and Help\img\b.png end up as dest\a.htm and dest\img\b.png. Files already in the
        /// destination but absent from the source are kept.
        /// </summary>
        private static void CopyDirectory(string sourceDir, string destinationDir)
        {
            // Create the destination directory if it doesn't exist
            Directory.CreateDirectory(destinationDir);

            // Copy files within the source directory
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                string destinationFile = Path.Combine(destinationDir, Path.GetFileName(file));
                File.Copy(file, destinationFile, true);
            }

            // Recursively copy subdirectories
            foreach (var subdirectory in Directory.GetDirectories(sourceDir))
            {
                string destinationSubDir = Path.Combine(destinationDir, Path.GetFileName(subdirectory));
                CopyDirectory(subdirectory, destinationSubDir);
            }
        }

        /// <summary>
        /// Sets the bar to updateCount as a percentage of five, for example 3 gives 3 / 5.0 * 100 =
        /// 60. It goes through Dispatcher.Invoke, so it may be called from any thread.
        /// </summary>
        public void TriggerPBar() 
        {
           this.Dispatcher.Invoke(() =>
            {
                PBar.Value = updateCount / 5.0 * 100;
                Console.WriteLine("Count update - " + updateCount.ToString());
            });
        }

    }
}
