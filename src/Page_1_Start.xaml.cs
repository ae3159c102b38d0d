/*
 * A WPF start page that lists six option rows and three tool rows in two list views and turns a
 * click on a row into an action. Picking an option row raises one of the static page events, so
 * whatever subscribes to them decides which page to show. Picking a tool row stores a fixed
 * executable path and display name in two fields, then Run_Program reads them to check the file
 * and start it. When the page loads, a one-time update message file in the program folder is shown
 * and then deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;

namespace ZenreRia
{
    /// <summary>
    /// Interaction logic for Page_1_Start.xaml
    /// </summary>
    public partial class Page_1_Start : Page
    {
        /// <summary>
        /// Static events, so subscribers attach to the class and not to one page instance; the
        /// handlers below raise them without a sender or event data.
        /// </summary>
        public static event EventHandler Evn_Exit;
        public static event EventHandler Evn_StartPage2;
        public static event EventHandler Evn_StartPage3;
        public static event EventHandler Evn_StartPage4;
        public static event EventHandler Evn_StartPage5;
        public static event EventHandler Evn_StartPage6;
        public static event EventHandler Evn_StartPage7;

        #region Variables
        /// <summary>
        /// Shared with Run_Program, which reads both values, so the selection handler must set them
        /// before each call.
        /// </summary>
        private string programPath;
        private string programName;
        #endregion

        public Page_1_Start()
        {
            InitializeComponent();
            Load_ItemOptions();
            Load_ItemTools();
        }

        /// <summary>
        /// Each row is wrapped in its own one-element list before being added, so every list view
        /// item is a List&lt;Class_ItemOptions&gt; holding one entry, not a bare Class_ItemOptions.
        /// </summary>
        public void Load_ItemOptions()
        {
            List<List<string>> values = new List<List<string>>();

            values.Add(new List<string>() { "Transfer Files", "-", "Transfer Solnovan_USB to a diffrent drive" });
            values.Add(new List<string>() { "Update Options", "-", "Select update options for softwin3" });
            values.Add(new List<string>() { "Open Files", "-", "View all files and programs on the current Solnovan_USB" });
            values.Add(new List<string>() { "Install Applications", "-", "Install Softwin3 and other applications for Softwin3" });
            values.Add(new List<string>() { "Browse Documents", "-", "View all PDF documents on the current Solnovan_USB" });
            values.Add(new List<string>() { "Backups", "-", "Make a backup of the Softwin3 data to a Solnovan_Backups folder" });

            // The position in this list is the SelectedIndex that LVapps_SelectionChanged maps to
            // an event, so reordering rows changes which page each row opens.
            foreach (List<string> data in values)
            { 
                List<Class_ItemOptions> list = new List<Class_ItemOptions>();
                list.Clear();
                list.Add(new Class_ItemOptions { Yes_Bool = false, ItemOptionName = data[0], ItemOptionValue1 = data[1], ItemOptionValue2 = data[2] });
                LVapps.Items.Add(list);
            }
        }

        /// <summary>
        /// Same shape as Load_ItemOptions; the row order here matches the LVapps2 index checks in
        /// the selection handler.
        /// </summary>
        public void Load_ItemTools()
        {
            List<List<string>> values = new List<List<string>>();

            values.Add(new List<string>() { "Create Backups", "-", "Make a backup of the current Softwin3 data" });
            values.Add(new List<string>() { "Run CALLAREL_Ping", "-", "Ping app to check for communication with IP devices" });
            values.Add(new List<string>() { "Run CALLAREL_DataEdit", "-", "Database edit app for MS Access and SQL databases" });

            foreach (List<string> data in values)
            {
                List<Class_ItemOptions> list = new List<Class_ItemOptions>();
                list.Clear();
                list.Add(new Class_ItemOptions { Yes_Bool = false, ItemOptionName = data[0], ItemOptionValue1 = data[1], ItemOptionValue2 = data[2] });
                LVapps2.Items.Add(list);
            }
        }

        private void LVapps_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void LVapps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = LVapps.SelectedIndex;
            Console.WriteLine(LVapps.SelectedIndex.ToString());
            // Set before the dispatched work so the wait cursor is in place while the action runs.
            this.Cursor = Cursors.Wait;
            // Queued at Background priority, which is below rendering, so pending render work can
            // run before the branch below.
            this.Dispatcher.Invoke(() =>
            {
                // Both list views share this handler. LVapps is checked first, so the LVapps2
                // branches are reached only when LVapps has no selection in its six rows.
                if (LVapps.SelectedIndex == 0)
                {
                    // Index to event is not sequential: for example, "Browse Documents" at index 4
                    // raises Evn_StartPage3, and "Update Options" at index 1 raises
                    // Evn_StartPage7.
                    Evn_StartPage2.Invoke();
                }
                else if (LVapps.SelectedIndex == 1)
                {
                    Evn_StartPage7.Invoke();
                }
                else if (LVapps.SelectedIndex == 2)
                {
                    Evn_StartPage6.Invoke();
                }
                else if (LVapps.SelectedIndex == 3)
                {
                    Evn_StartPage5.Invoke();
                }
                else if (LVapps.SelectedIndex == 4)
                {
                    Evn_StartPage3.Invoke();
                }
                else if (LVapps.SelectedIndex == 5)
                {
                    Evn_StartPage4.Invoke();
                }
                else if (LVapps2.SelectedIndex == 0)
                {
                    programPath = @"C:\Softwin3\Tools\Backup\CALLAREL_Backup.exe";
                    programName = "CALLAREL_Backup";
                    Run_Program();
                    // Clearing the selection lets the same tool be picked again later; it raises
                    // SelectionChanged once more with index -1, which matches no branch, and only
                    // after that does the next line put the cursor back.
                    LVapps2.SelectedIndex = -1;
                    this.Cursor = Cursors.Arrow;
                }
                else if (LVapps2.SelectedIndex == 1)
                {
                    programPath = @"C:\Softwin3\Tools\Ping\CALLAREL_Ping.exe";
                    programName = "CALLAREL_Ping";
                    Run_Program();
                    LVapps2.SelectedIndex = -1;
                    this.Cursor = Cursors.Arrow;
                }
                else if (LVapps2.SelectedIndex == 2)
                {
                    programPath = @"C:\Softwin3\Tools\DataEdit\CALLAREL_DataEdit.exe";
                    programName = "CALLAREL_DataEdit";
                    Run_Program();
                    LVapps2.SelectedIndex = -1;
                    this.Cursor = Cursors.Arrow;
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Uses the programPath and programName fields set by the caller. A missing file produces
        /// an error message and no launch.
        /// </summary>
        private void Run_Program()
        {
            if (File.Exists(programPath) == false)
            {
                MessageBox.Show($"{programName} is not installed on this computer!\nPlease install {programName} to continue.", "Application Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Cursor = Cursors.Arrow;
                return;
            }
            // Launched through the shell with the single argument "StopAuto".
            ProcessStartInfo info = new ProcessStartInfo
            {
                FileName = programPath,
                UseShellExecute = true,
                Arguments = "StopAuto"
            };

            try
            {
                Process process = Process.Start(info);
                // Close releases this Process object's resources; it does not stop the program
                // that was started.
                process.Close();
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{programName} could not be started!\n" + ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            Evn_Exit.Invoke();
        }

        /// <summary>
        /// Runs each time the page is loaded. Deleting the file after showing it means its text is
        /// seen once, until something writes message.txt again.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
            if(File.Exists(BaseDir + @"\message.txt"))
            {
                string message = File.ReadAllText(BaseDir + @"\message.txt");
                MessageBox.Show(message, "Update Information", MessageBoxButton.OK, MessageBoxImage.Information);
                File.Delete(BaseDir + @"\message.txt");
            }
        }
    }
}
