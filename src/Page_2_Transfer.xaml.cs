/*
 * Copies a folder tree that sits beside the running program onto a drive the user picks, then
 * copies the program's executable there and, for drive C, adds a desktop shortcut to that copy.
 * There are two separate start/stop flows. btn_StartCopy_Click drives StartCopy, which runs
 * CopyDirectory on a worker thread with a CancellationTokenSource and shows progress as a
 * percentage. btn_Start_Click runs CopyDirectoryIfNewer, which copies only missing or newer files,
 * keeps copied, replaced and skipped counts, and stops on the stop field. The drive letter goes
 * from the combo box into txt_Drive, whose change handler checks it, sets DriveExists and stores
 * it in Class_References.TranferToDrive, which both flows read. Worker code reaches the controls
 * only through the Dispatcher.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreRia
{
    /// <summary>
    /// Interaction logic for Page_2_Transfer.xaml
    /// </summary>
    public partial class Page_2_Transfer : Page
    {

        /// <summary>
        /// Path of the executable copy that StartShortCut targets; it is set just before each
        /// StartShortCut call, after that copy exists.
        /// </summary>
        private string shortCutFile;
        /// <summary>
        /// A new source is made for each StartCopy run, cancelled by the Stop branch of
        /// btn_StartCopy_Click and disposed when the run ends.
        /// </summary>
        private CancellationTokenSource cts;


        /// <summary>
        /// Files visited by the CopyDirectory flow, whether or not they were copied. It is
        /// incremented on the UI thread and compared with fileCount to detect the end of the run.
        /// </summary>
        private int copiedFiles = 0;
        /// <summary>
        /// Total file count taken by StartCopy before copying; it is the divisor of the percentage
        /// shown in PBar1.
        /// </summary>
        private int fileCount = 0;
        /// <summary>
        /// Set only by txt_Drive_TextChanged; both start flows refuse to run while it is false.
        /// </summary>
        private bool DriveExists = false;
        /// <summary>
        /// Files processed by the CopyDirectoryIfNewer flow, reset on each start; it is used
        /// directly as the progress value, because that flow sets PBar1.Maximum to the total.
        /// </summary>
        private int countFiles = 0;
        /// <summary>
        /// Files copied by CopyDirectoryIfNewer, new ones included, shown in lbl_replaced.
        /// </summary>
        private int replacedFiles = 0;
        /// <summary>
        /// Files whose copy threw in CopyDirectoryIfNewer, shown in lbl_skipped.
        /// </summary>
        private int skippedFiles = 0;
        /// <summary>
        /// Set by the Stop branch of btn_Start_Click and read by CopyDirectoryIfNewer before each
        /// file and sub-folder; it is reset at each start.
        /// </summary>
        private bool stop = false;

        /// <summary>
        /// These events are static, so a handler subscribed once receives the Exit and Back clicks
        /// of every instance of this page.
        /// </summary>
        public static event EventHandler Evn_Exit;
        public static event EventHandler Evn_Back;

        public Page_2_Transfer()
        {
            this.InitializeComponent();
            lbl_message1.Content = "Transfer Solnovan__USB to ";
            lbl_message2.Content = ":\\ drive on the current computer.\n";
            txt_message.Text = "All Solnovan support documents, installation files, help files and tools can be found inside Solnovan_USB. Select a drive below to transfer the complete Solnovan_USB.";
        }

        /// <summary>
        /// Setting txt_Drive to C triggers txt_Drive_TextChanged, which checks the letter. The
        /// drive list is then filled off the UI thread, and selecting its first entry replaces the
        /// letter with that drive's letter.
        /// </summary>
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            txt_Drive.Text = "C";
            txt_Drive.SelectAll();
            txt_Drive.Focus();
            Class_References.TranferToDrive = "C";
            btn_BackupStart.IsEnabled = true;

            lbl_shortcutInfo.Content = txt_Drive.Text == "C"
                ? "A Shortcut to ZenreRia will be created on your Desktop."
                : "";

            // Yielding at Background priority lets the page render before the wait cursor and the
            // drive scan begin.
            await Dispatcher.Yield(DispatcherPriority.Background);
            this.Cursor = Cursors.Wait;
            // loadDrives adds each entry through Dispatcher.Invoke, so the list is complete when
            // this await resumes on the UI thread.
            await Task.Run(() => loadDrives());
            // Selecting an entry raises cmb_DriveNames_SelectionChanged, which writes the drive
            // letter into txt_Drive.
            cmb_DriveNames.SelectedIndex = 0;
            this.Cursor = Cursors.Arrow;
        }

        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            // The flag is read by CopyDirectory's sub-folder loop and by StartCopy before the
            // executable copy; CopyDirectoryIfNewer does not read it.
            if (e.Key == Key.Escape)
            {
                Class_References.EscapeKey = true;
                System.Windows.MessageBox.Show("Escape key was pressed!");
            }
        }

        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            Evn_Exit.Invoke();
        }


        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            Evn_Back.Invoke();
        }

        private void btn_StartCopy_Click(object sender, RoutedEventArgs e)
        {
            // The button text serves as the state: "Start" begins a run, and any other text,
            // "Stop" while copying, cancels it.
            if (btn_BackupStart.Content.ToString() == "Start")
            {
                // For a program at the root of E the value is "E:\", which matches "E" + ":\"
                // below, so a drive cannot be copied onto itself.
                string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;

                if (Class_References.TranferToDrive.ToUpper() == "C")
                {
                    // For drive C the program counts as already installed only when it runs from
                    // C:\Solnovan_USB\; the comparison is case-insensitive because both sides are
                    // upper-cased.
                    if (ApplicationDir.ToUpper() == Class_References.TranferToDrive + @":\Solnovan_USB\".ToUpper())
                    {//source and destination is the same
                        System.Windows.MessageBox.Show("Source and destination are the same!\nSelect a different drive to transfer files!", "Transfer Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    // This comparison is exact; for example, a program at "E:\" with drive "E"
                    // chosen stops here.
                    if (ApplicationDir == Class_References.TranferToDrive + @":\")
                    {//source and destination is the same
                        System.Windows.MessageBox.Show("Source and destination are the same!\nSelect a different drive to transfer files!", "Transfer Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }



                // Back and Exit stay disabled until StartCopy's finally block gives them back.
                lbl_copyStatus.Visibility = Visibility.Hidden;
                PBar1.Visibility = Visibility.Visible;
                PBar1.Value = 0;
                btn_BackupStart.IsEnabled = true;
                Class_References.EscapeKey = false;
                btn_BackupStart.Content = "Stop";
                btn_Back.IsEnabled = false;
                btn_Exit.IsEnabled = false;


                // StartCopy is async void: it returns at its first await, so this handler ends
                // while the copy goes on.
                StartCopy();
            }
            else
            {
                // Cancel only requests a stop; CopyDirectory sees the token after finishing its
                // current file.
                cts?.Cancel();
                System.Console.WriteLine("Cancel cts");

                this.Dispatcher.Invoke(() =>
                {
                    PBar1.Visibility = Visibility.Hidden;
                    lbl_copyStatus.Visibility = Visibility.Visible;
                    // The button stays disabled until CopyDirectory's cancel path enables it
                    // again.
                    btn_BackupStart.IsEnabled = false;
                    lbl_copyStatus.Content = "Please Wait!   Stopping transfer process";
                }, DispatcherPriority.Background);

                btn_BackupStart.Content = "Start";
            }
        }

        /// <summary>
        /// This second flow differs from the StartCopy one: it counts files up front, updates the
        /// bar by raw count and copies only what is missing or newer.
        /// </summary>
        private async void btn_Start_Click(object sender, RoutedEventArgs e)
        {
            if (btn_Start.Content.ToString() == "Start")
            {

                string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;
                string sourceDrive = ApplicationDir + @"\Solnovan";
                string destinationDrive = "";
                string destinationFile = "";
                string sourceFile = ApplicationDir + @"\ZenreRia.exe";
                if (Class_References.TranferToDrive.ToUpper() == "C")
                {
                    if (ApplicationDir.ToUpper() == Class_References.TranferToDrive + @":\Solnovan_USB\".ToUpper())
                    {//source and destination is the same
                        System.Windows.MessageBox.Show("Source and destination are the same!\nSelect a different drive to transfer files!", "Transfer Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    if (ApplicationDir == Class_References.TranferToDrive + @":\")
                    {//source and destination is the same
                        System.Windows.MessageBox.Show("Source and destination are the same!\nSelect a different drive to transfer files!", "Transfer Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                // The source folder is checked before the destination drive, so a missing source
                // is reported first.
                if (!System.IO.Directory.Exists(sourceDrive))
                {
                    System.Windows.MessageBox.Show(sourceDrive + " folder does not exist on this drive!", "Source Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    btn_BackupStart.IsEnabled = false;
                    return;
                }
                if (!DriveExists)
                {
                    System.Windows.MessageBox.Show("The program can not find " + destinationDrive, "Destination Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    btn_BackupStart.IsEnabled = false;
                    return;
                }


                this.Cursor = Cursors.Wait;
                lbl_copyStatus.Visibility = Visibility.Hidden;
                // The count runs on the UI thread under the wait cursor. With 250 files, Maximum
                // becomes 250 and each processed file adds 1 to the bar.
                int totalFiles_fast = CountFilesFast(sourceDrive);
                lbl_copied.Content = 0;
                lbl_replaced.Content = 0;
                lbl_skipped.Content = 0;


                replacedFiles = 0;
                countFiles = 0;
                skippedFiles = 0;
                PBar1.Minimum = 0;
                PBar1.Maximum = totalFiles_fast;
                stop = false;

                // Both branches give the same destination folder and executable path under the
                // chosen drive's root and create the folder if it is missing.
                if (Class_References.TranferToDrive.ToUpper() == "C")
                {
                    destinationDrive = Class_References.TranferToDrive + @":\Solnovan_USB\Solnovan";
                    destinationFile = Class_References.TranferToDrive + @":\Solnovan_USB\ZenreRia.exe";
                    if (!System.IO.Directory.Exists(destinationDrive)) { System.IO.Directory.CreateDirectory(destinationDrive); }
                }
                else
                {
                    destinationDrive = Class_References.TranferToDrive + @":\Solnovan_USB\Solnovan";
                    destinationFile = Class_References.TranferToDrive + @":\Solnovan_USB\ZenreRia.exe";


                    if (!System.IO.Directory.Exists(destinationDrive)) { System.IO.Directory.CreateDirectory(destinationDrive); }
                }

                lbl_total.Content = totalFiles_fast;


                btn_Start.Content = "Stop";
                this.Cursor = Cursors.Arrow;
                btn_Back.IsEnabled = false;
                btn_Exit.IsEnabled = false;

                lbl_copyStatus.Content = "Files transfer busy ! - Please wait";
                lbl_copyStatus.Visibility = Visibility.Visible;

                // The copy runs on the thread pool; this handler resumes on the UI thread once the
                // whole tree has been walked or a stop has unwound it.
                await Task.Run(() => CopyDirectoryIfNewer(sourceDrive, destinationDrive));
                // This gives Start back after the worker returns, whichever way the run ended.
                btn_Start.IsEnabled = true;

                // After a stop, the executable copy and the shortcut are left out, and the stop
                // branch's status text remains.
                if (!stop)
                {
                    System.IO.File.Copy(sourceFile, destinationFile, true);
                    shortCutFile = destinationFile;
                    StartShortCut();

                    btn_Start.Content = "Start";
                    lbl_copyStatus.Content = "Files transferd successfully";
                    btn_Back.IsEnabled = true;
                    btn_Exit.IsEnabled = true;
                }
            }
            else
            {
                //stop; Start stays off until the running copy has seen the flag
                stop = true;
                // Back and Exit become usable at once, while the worker may still be finishing its
                // current file.
                btn_Start.IsEnabled = false;
                lbl_copyStatus.Content = "File transfer stopped !";
                btn_Start.Content = "Start";
                btn_Back.IsEnabled = true;
                btn_Exit.IsEnabled = true;
                return;
            }
        }

        /// <summary>
        /// Accepts a letter only if a system drive's root equals the text plus ":\". For example,
        /// "E" matches "E:\" and sets TranferToDrive to "E", while "EF" matches nothing, so Start
        /// is disabled and TranferToDrive keeps its previous value.
        /// </summary>
        private void txt_Drive_TextChanged(object sender, TextChangedEventArgs e)
        {
            string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;
            if (string.IsNullOrEmpty(txt_Drive.Text))
            {
                btn_BackupStart.IsEnabled = false;
            }
            else
            {
                // This is reset before the scan, so a true value left from an earlier letter
                // cannot survive a letter that matches no drive.
                DriveExists = false;
                foreach (var drive in System.IO.DriveInfo.GetDrives())
                {
                    System.Console.WriteLine(drive.RootDirectory);
                    if (drive.RootDirectory.ToString() == txt_Drive.Text + @":\")
                    {
                        DriveExists = true;
                        Class_References.TranferToDrive = txt_Drive.Text;
                    }

                }
                if (DriveExists == true)
                {
                    // The null check covers the button not being there yet when the text first
                    // changes.
                    if (btn_BackupStart != null)
                    {
                        btn_BackupStart.IsEnabled = true;
                        if (txt_Drive.Text == "C")
                        {
                            lbl_shortcutInfo.Content = "A Shortcut to CALLAREL__DashBoard will be created on your Desktop.";
                        }
                        else
                        {
                            lbl_shortcutInfo.Content = "";
                        }
                    }
                }
                else
                {
                    btn_BackupStart.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Entries have the form "E:\ - Label", so the first character is the drive letter. Writing
        /// it into txt_Drive runs the drive check in txt_Drive_TextChanged.
        /// </summary>
        private void cmb_DriveNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string driveName = cmb_DriveNames.SelectedValue.ToString();

            driveName = driveName.Substring(0, 1);
            txt_Drive.Text = driveName;
        }
        /// <summary>
        /// Selecting all on hover means a typed letter replaces the current one instead of being
        /// appended.
        /// </summary>
        private void txt_Drive_MouseEnter(object sender, MouseEventArgs e)
        {
            txt_Drive.Focus();
            txt_Drive.SelectAll();
        }
        /// <summary>
        /// Runs on a pool thread from Page_Loaded, so each entry is added through Dispatcher.Invoke
        /// on the thread that owns the combo box.
        /// </summary>
        private async System.Threading.Tasks.Task loadDrives()
        {

            foreach (var drive in System.IO.DriveInfo.GetDrives())
            {
                try
                {

                    // VolumeLabel throws for a drive that is not ready, such as an empty card
                    // reader; the catch below then only logs that drive and leaves it out of the
                    // list.
                    string VolumeName = drive.VolumeLabel;
                    string Root = drive.RootDirectory.Root.ToString();
                    // A drive without a label appears as, for example, "C:\ - Drive".
                    if (VolumeName.Length <= 0) { VolumeName = "Drive"; }

                    Dispatcher.Invoke(() => cmb_DriveNames.Items.Add(Root + " - " + VolumeName));
                }
                catch
                {
                    System.Console.WriteLine("Error on drive - " + drive?.ToString());
                }
            }

        }
        /// <summary>
        /// Called from the UI thread, so the code before and after the await runs there, and the
        /// message boxes and direct control access are made on the control's own thread. Only
        /// CopyDirectory runs on the pool.
        /// </summary>
        private async void StartCopy()
        {
            cts = new CancellationTokenSource();
            CancellationToken token = cts.Token;


            string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;
            string sourceDrive = ApplicationDir + @"\Solnovan";
            string destinationDrive = "";
            string destinationFile = "";
            string sourceFile = ApplicationDir + @"\ZenreRia.exe";


            try
            {
                if (Class_References.TranferToDrive.ToUpper() == "C")
                {
                    destinationDrive = Class_References.TranferToDrive + @":\Solnovan_USB\Solnovan";
                    destinationFile = Class_References.TranferToDrive + @":\Solnovan_USB\ZenreRia.exe";
                    if (!System.IO.Directory.Exists(destinationDrive)) { System.IO.Directory.CreateDirectory(destinationDrive); }
                }
                else
                {
                    destinationDrive = Class_References.TranferToDrive + @":\Solnovan_USB\Solnovan";
                    destinationFile = Class_References.TranferToDrive + @":\Solnovan_USB\ZenreRia.exe";
                    if (!System.IO.Directory.Exists(destinationDrive)) { System.IO.Directory.CreateDirectory(destinationDrive); }
                }


                // The destination folder has already been created at this point, so a missing
                // source still leaves that folder behind.
                if (!System.IO.Directory.Exists(sourceDrive))
                {
                    System.Windows.MessageBox.Show(sourceDrive + " folder does not exist on this drive!", "Source Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    btn_BackupStart.IsEnabled = false;
                    PBar1.Visibility = Visibility.Hidden;
                    return;
                }
                if (!DriveExists)
                {
                    System.Windows.MessageBox.Show("The program can not find " + destinationDrive, "Destination Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    btn_BackupStart.IsEnabled = false;
                    PBar1.Visibility = Visibility.Hidden;
                    return;
                }



                // The files are listed only to be counted. With 200 files, each visited file
                // raises the bar by 0.5.
                fileCount = System.IO.Directory.GetFiles(sourceDrive, "*.*", System.IO.SearchOption.AllDirectories).Length;
                // An exception that CopyDirectory rethrows comes back through this await into the
                // catch below.
                await Task.Run(() => CopyDirectory(sourceDrive, destinationDrive, token));

                Dispatcher.Invoke(() =>
                {
                    PBar1.Value = 0;
                    copiedFiles = 0;
                });
                // The dashboard executable is copied with overwrite after the folder tree, and the
                // shortcut then points to the copied file, not to the drive it came from. After a
                // stop or Escape neither is done.
                if (!token.IsCancellationRequested && !Class_References.EscapeKey)
                {
                    System.IO.File.Copy(sourceFile, destinationFile, true);
                    shortCutFile = destinationFile;
                    StartShortCut();
                }
            }
            catch
            {
                // The four paths are shown so the failing source or destination can be seen.
                System.Windows.MessageBox.Show(" SourDr - " + sourceDrive + "\n DestDr - " + destinationDrive + "\n SourFl - " + sourceFile + "\n DestFl - " + destinationFile, "Tranfer Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Every end of a run, an early return or an error too, gives the button back as
                // Start, so Stop never reaches the disposed source, and the next run counts from 0.
                cts.Dispose();
                copiedFiles = 0;
                btn_BackupStart.Content = "Start";
                btn_Back.IsEnabled = true;
                btn_Exit.IsEnabled = true;
            }

        }
        //copy all files from Solnovan on Solnovan_USB to new destination
        public void CopyDirectory(string sourceDir, string destinationDir, CancellationToken token)
        {
            // Creating a folder that already exists does nothing. Files at this level are copied
            // first, then each sub-folder is handled recursively with the same token, and all
            // levels share copiedFiles and fileCount.
            Directory.CreateDirectory(destinationDir);

            try
            {
                string[] files = Directory.GetFiles(sourceDir);

                foreach (string file in files)
                {
                    string fileName = Path.GetFileName(file);
                    string destFile = Path.Combine(destinationDir, fileName);
                    System.Console.WriteLine(copiedFiles.ToString() + " of " + fileCount.ToString() + file);
                    System.Console.WriteLine(Class_References.EscapeKey);

                    // A destination file that is not older is left as it is but still counts
                    // toward progress.
                    if (System.IO.File.Exists(destFile))
                    {
                        // A file is replaced when the source is newer by either creation or
                        // last-write time.
                        FileInfo fileInfoDest = new FileInfo(destFile);
                        FileInfo fileInfoSource = new FileInfo(file);
                        // For example, a source last written at 10:05 replaces a destination
                        // written at 10:00, while equal times on both dates leave the destination
                        // alone.
                        if (fileInfoSource.CreationTime > fileInfoDest.CreationTime || fileInfoSource.LastWriteTime > fileInfoDest.LastWriteTime)
                        {
                            System.IO.File.Copy(file, destFile, true);
                        }
                    }
                    else
                    {
                        System.IO.File.Copy(file, destFile, true);
                    }

                    // Invoke blocks the worker until the UI thread has run this, so copiedFiles
                    // changes only on the UI thread. The bar uses the count before the increment:
                    // with 4 files, the third file sets 2/4*100 = 50 and then copiedFiles becomes
                    // 3.
                    Dispatcher.Invoke(() =>
                    {
                        PBar1.Value = (double)copiedFiles / fileCount * 100;
                        copiedFiles++;
                        System.Console.WriteLine($"Copied {copiedFiles} files");
                        System.Console.WriteLine(Class_References.EscapeKey);
                    });
                    // With 4 files this is true right after the fourth, and the UI switches to its
                    // finished state while StartCopy is still waiting.
                    if (copiedFiles == fileCount)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            PBar1.Visibility = Visibility.Hidden;
                            lbl_copyStatus.Content = fileCount.ToString() + " files transferd successfully";
                            lbl_copyStatus.Visibility = Visibility.Visible;
                            btn_BackupStart.Content = "Start";
                            btn_BackupStart.IsEnabled = true;
                            btn_Back.IsEnabled = true;
                            btn_Exit.IsEnabled = true;
                        });
                    }
                    // The token is checked after each file, so the file in progress always
                    // finishes before cancelling.
                    if (token.IsCancellationRequested)
                    {
                        System.Console.WriteLine("het hom");
                        Dispatcher.Invoke(() =>
                        {
                            PBar1.Visibility = Visibility.Hidden;
                            lbl_copyStatus.Visibility = Visibility.Visible;
                            btn_BackupStart.IsEnabled = true;
                            lbl_copyStatus.Content = "Transfer canceled!   Only " + copiedFiles.ToString() + " files transferd successfully";
                            btn_BackupStart.IsEnabled = true;
                            btn_Back.IsEnabled = true;
                            btn_Exit.IsEnabled = true;
                        }, DispatcherPriority.Background);
                        // Returning leaves only this folder; the parents' sub-folder loops below see
                        // the token and stop too.
                        return;
                    }
                }

                // Sub-folders are handled only after every file at this level, so the tree is
                // walked depth-first.
                foreach (string directory in Directory.GetDirectories(sourceDir))
                {

                    // EscapeKey is set by the page's Escape handler and cleared when a transfer
                    // starts; it stops only the sub-folder loop, not the file loop above. A stop
                    // ends this loop too, so no further sub-folder is copied.
                    if (Class_References.EscapeKey || token.IsCancellationRequested)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            lbl_copyStatus.Content = "Transfer canceled!   Only " + copiedFiles.ToString() + " files transferd successfully";
                        }, DispatcherPriority.Background);
                        break;
                    }
                    else
                    {
                        Class_References.EscapeKey = false;
                        string destSubDir = Path.Combine(destinationDir, Path.GetFileName(directory));
                        CopyDirectory(directory, destSubDir, token);
                    }
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                // The failure reaches StartCopy, which shows the transfer error.
                throw;
            }
        }
        /// <summary>
        /// Reads txt_Drive, so it must run on the UI thread, as both of its callers do. No shortcut
        /// is made unless the chosen drive is C.
        /// </summary>
        public void StartShortCut()
        {
            if (txt_Drive.Text == "C")
            {
                string exeFilePath = shortCutFile;

                // The link goes on the current user's desktop; a link already there with this name
                // is opened and overwritten on Save.
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string shortcutName = "ZenreRia.lnk";
                string shortcutPath = System.IO.Path.Combine(desktopPath, shortcutName);

                CreateShortcut(shortcutPath, exeFilePath);

                Console.WriteLine("Shortcut created successfully!");
            }
        }
        private static void CreateShortcut(string shortcutPath, string targetPath)
        {
            // Uses the Windows Script Host COM library, which writes .lnk shortcut files.
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
            IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutPath);

            shortcut.TargetPath = targetPath;
            // The working directory and icon both come from the copied executable, so the shortcut
            // does not depend on the source drive.
            shortcut.WorkingDirectory = System.IO.Path.GetDirectoryName(targetPath);
            shortcut.IconLocation = targetPath;
            shortcut.Save();


        }

        private int CountFilesFast(string path)
        {
            // EnumerateFiles yields paths one by one, so the tree is counted without building an
            // array; a folder that cannot be read stops the count with an exception.
            int count = 0;

            foreach (string file in System.IO.Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories))
            {
                count++;
            }
            return count;

        }


        //copy = Solnovan >> Solnovan_USB > Solnovan
        private async Task CopyDirectoryIfNewer(string sourceDir, string targetDir)
        {
            // Walks the tree depth-first. A file is copied when it is missing or when its UTC
            // last-write time is newer, and a copy that throws is counted as skipped instead of
            // ending the run.
            System.IO.Directory.CreateDirectory(targetDir);


            foreach (string sourceFile in System.IO.Directory.EnumerateFiles(sourceDir))
            {
                // Checking the flag before each file and each sub-folder at every level lets a
                // stop unwind the whole recursion after the current file.
                if (stop)
                {
                    break;
                }

                string destFile = System.IO.Path.Combine(targetDir, System.IO.Path.GetFileName(sourceFile));
                bool replaced = false;
                bool skipped = false;

                try
                {
                    // A missing destination file is copied and counted as replaced too; with equal
                    // times neither flag is set and only countFiles grows.
                    if (!System.IO.File.Exists(destFile) || System.IO.File.GetLastWriteTimeUtc(sourceFile) > System.IO.File.GetLastWriteTimeUtc(destFile))
                    {
                        System.IO.File.Copy(sourceFile, destFile, overwrite: true);
                        replaced = true;
                    }
                }
                catch { skipped = true; }

                // Incremented on the worker and read in the UI callback; awaiting that callback
                // keeps the worker from moving on until the labels show this file.
                countFiles++;

                // Background priority lets input such as the Stop click run ahead of these label
                // updates.
                await Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (replaced) { replacedFiles++; lbl_replaced.Content = replacedFiles; }
                    if (skipped) { skippedFiles++; lbl_skipped.Content = skippedFiles; }

                    lbl_copied.Content = countFiles;
                    PBar1.Value = countFiles;
                }), DispatcherPriority.Background);
            }
            foreach (string subDir in System.IO.Directory.EnumerateDirectories(sourceDir))
            {
                if (stop)
                {
                    break;
                }

                string destSubDir = System.IO.Path.Combine(targetDir, System.IO.Path.GetFileName(subDir));
                // Each sub-folder is awaited before the next starts, so only one file is copied at
                // a time.
                await CopyDirectoryIfNewer(subDir, destSubDir); // Recurse into sub-folders
            }
        }
    }
}
