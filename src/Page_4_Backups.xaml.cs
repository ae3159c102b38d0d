/*
 * Backs up the local database: it detects whether the installation uses SQL Server or Access,
 * reads the site ID that names the backup folder, and hands the job to Class_Backup. Settings
 * travel between this page and the backup run through static members of Class_References, such as
 * BackupDBtype, BackupLocation, the SQL login and the site IDs, so each must be set before the
 * backup starts. The constructor first subscribes to Class_Backup's static events and then reads
 * Database.mdb to pick the database type; the two checkboxes keep BackupDBtype and the visible
 * panel in step. btn_Backup_Click builds and creates the target folder, then starts either the
 * Access backup or, after storing the SQL login, the SQL backup. The error, progress and
 * completion events report back into the page.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Data.SqlClient;
using oleDb = System.Data.OleDb;
using System.Data;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;
using Path = System.IO.Path;
using MessageBox = System.Windows.MessageBox;



namespace ZenreRia
{    
    public partial class Page_4_Backups : System.Windows.Controls.Page
    {        
        /// <summary>
        /// Holds the root of the application's drive. It is set in the constructor and reused by
        /// the browse dialog as its default folder.
        /// </summary>
        string drive;
        public string applicationPath = AppDomain.CurrentDomain.BaseDirectory;

        // Event references to main program
        public static event EventHandler Evn_Exit;
        public static event EventHandler Evn_Back;

        /// <summary>
        /// The four subscriptions are to static events, so they are shared across every
        /// Page_4_Backups instance and stay attached until they are removed.
        /// </summary>
        public Page_4_Backups()
        {
            //SiteID of local DB - Backup file name will be backupsiteid
            //Database Backup function
            Class_Backup.Event_CreateSQLDBerror += new EventHandler(SQLDBerror);
            Class_Backup.Event_CreateSQLConnectionErr += new EventHandler(SQLConnectionErr);
            Class_Backup.Event_BackupDone += new EventHandler(BackupDone);
            Class_Backup.Event_TriggerPBar += new EventHandler(TriggerPBar);



            InitializeComponent();

            lbl_AccBakInfo.Content = "1 - Database files\n2 - Configuration Files\n3 - Photo Image Files\n4 - Transaction Log Files";

            string source = @"c:\softwin3\config\Database.mdb";

            // Get_Database_Type opens and reads Database.mdb on every call, so this constructor
            // reads the file up to four times.
            if (File.Exists(source) && Get_Database_Type() != "Error")
            {                
                Console.WriteLine(Get_Database_Type());
                //select Data Source from SOURCES 
                if (Get_Database_Type() == "SQL")
                {
                    chk_SQL.IsChecked = true;
                    // At this point chk_SQL is already checked, so Select_SQLDB sets BackupDBtype
                    // to SQL and fills the folder box from the cached SQL site ID. The real ID is
                    // read only after a login is entered.
                    Select_SQLDB();
                    lbl_DBfound.Content = "Microsoft SQL Database found. Enter instance name and Get Site Name to continue.";
                }
                else if (Get_Database_Type() == "Access")
                {
                    chk_ACCESS.IsChecked = true;
                    Select_AccessDB();
                    // The Access site ID is read immediately because it needs no login. A failure
                    // while reading it is not caught and leaves the constructor.
                    Access_ConnectionSiteID();                    
                    lbl_DBfound.Content = "Microsoft Access Database found. Check Site Name and Start Backup to continue.";
                }
                else
                {
                    MessageBox.Show("Database type can not be found!\nSystem can not make any backups!", "Backup Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    btn_Backup.IsEnabled = false;
                    lbl_DBfound.Content = "No Database found";
                }

            }
            else
            {
                MessageBox.Show("Softwin3 is not available for backup!\nSystem can not make any backups!", "Backup Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                btn_Backup.IsEnabled = false;
                lbl_DBfound.Content = "No Database found";
            }

            //get drive
            string appPath = System.AppDomain.CurrentDomain.BaseDirectory;
            // GetPathRoot on a full local path gives, for example, "D:\\". That makes the default
            // backup root "D:\\Solnovan_Backups".
            drive = System.IO.Path.GetPathRoot(appPath);

            txt_BackupLocation.Text = drive + "Solnovan_Backups";
            
            // WPF Label content treats a single underscore as an access-key marker, so underscores
            // are doubled to display them literally. The label therefore reads
            // Solnovan_Backups\Backup_ followed by the site name.
            lbl_Backup_Loc.Content = "Backup Location: " + drive + "Solnovan__Backups\\Backup__" + txt_BackupFolder.Text;

        }

        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {                       
            Evn_Exit.Invoke();
        }

        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            Evn_Back.Invoke();
        }

        private void chk_Access_Click(object sender, RoutedEventArgs e)
        {           
            Select_AccessDB();
        }

        private void chk_SQL_Click(object sender, RoutedEventArgs e)
        {            
            Select_SQLDB();
        }

        /// <summary>
        /// Both branches put the site ID into txt_BackupFolder, which is the value btn_Backup_Click
        /// later builds the folder name from.
        /// </summary>
        private void btn_GetSQLSiteID_Click(object sender, RoutedEventArgs e)
        {            
            //Get SiteID             
            if (Class_References.BackupDBtype == "SQL")
            {
                // If any login field is empty, the handler stops here with a message before any
                // connection is attempted.
                if (string.IsNullOrEmpty(txt_instance.Text) || string.IsNullOrEmpty(txt_user.Text) || string.IsNullOrEmpty(txt_password.Password))
                {
                    MessageBox.Show("SQL Database connection error!\nMake sure all required fields are completed!", "SQL Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                SQL_ConnectionSiteID();
            }
            else
            {
                Access_ConnectionSiteID();
            }
        }

        private void btn_Backup_Click(object sender, RoutedEventArgs e)
        {
            //Get BACKUP location - BACKUP location is also the id of the database backup
            //Get Number of Backup Sets
            //Get Number of Months backup can remain in backup folder
            //If SQL get userID and password - connection to instanc
            //summery all and move to backup.cs class

            applicationPath = AppDomain.CurrentDomain.BaseDirectory;
            // The site name becomes part of the folder name, so an empty one stops the backup
            // before any folder is created.
            if (string.IsNullOrEmpty(txt_BackupFolder.Text))            
            {
                MessageBox.Show("Please enter a Site Name where the backup file will be stored");
                return;
            }
            
            // Example: a location of "C:\\Solnovan_Backups" and site "S01" give
            // "C:\\Solnovan_Backups\\Backup_S01".
            Class_References.BackupLocation = txt_BackupLocation.Text + "\\" + "Backup" + "_" + txt_BackupFolder.Text;
            // CreateDirectory also creates missing parent folders, so a first run creates the
            // Solnovan_Backups root as well.
            if (!Directory.Exists(Class_References.BackupLocation))
            {
                Directory.CreateDirectory(Class_References.BackupLocation);
            }
            

            // The bar starts at 0 and is advanced by TriggerPBar each time Class_Backup raises its
            // progress event.
            PBar.Visibility = Visibility.Visible;
            lbl_BackupStatus.Visibility = Visibility.Hidden;
            PBar.Value = 0;
            // The button is re-enabled by BackupDone, or at once when the SQL login fields are
            // incomplete.
            btn_Backup.IsEnabled = false;
            //max sets to backup

            Class_References.BackupSets = "4";

            //max length of time in months to backup
            Class_References.BackupMonths = "12";

            Console.WriteLine(Class_References.BackupLocation);
            Console.WriteLine(Class_References.BackupDBtype);

            // Any value other than "Access" takes the SQL branch.
            if (Class_References.BackupDBtype == "Access")
            {
                Class_Backup.Access_Backup();
            }
            else
            {
               
                if (string.IsNullOrEmpty(txt_BackupFolder.Text))
                {
                    MessageBox.Show("Enter Site ID for SQL Backup folder name", "SQL Login", MessageBoxButton.OK, MessageBoxImage.Hand);       
                    return;
                }
                    
                if (string.IsNullOrEmpty(txt_instance.Text) || string.IsNullOrEmpty(txt_user.Text) || string.IsNullOrEmpty(txt_password.Password))
                {
                    MessageBox.Show("Complete SQL Login fields to continue!", "SQL Login", MessageBoxButton.OK, MessageBoxImage.Hand);
                    btn_Backup.IsEnabled = true;
                    return;

                }

                this.Cursor = System.Windows.Input.Cursors.Wait;

                // Dispatcher.Invoke called on the UI thread runs the delegate and waits until it
                // has finished. The SQL backup therefore runs on the UI thread, and the Arrow
                // cursor below is restored only after Start_SQL_Conncetion returns. The login
                // values are stored in Class_References immediately before the backup starts.
                this.Dispatcher.Invoke(() =>
                {
                    Class_References.SQLinstance = txt_instance.Text;
                    Class_References.Instance_Login = txt_user.Text;
                    Class_References.Instance_PW = txt_password.Password;
                    Class_Backup.Start_SQL_Conncetion();
                }, DispatcherPriority.Background);

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Returns "SQL" when the first SOURCES row's NAME contains DB_SOFTCON, otherwise
        /// "Access". Any failure gives "Error", including a missing file, a missing provider or an
        /// empty table, because Rows[0] throws.
        /// </summary>
        public string Get_Database_Type()
        {
            string source = @"c:\softwin3\config\Database.mdb";

            try
            {
                DataTable dataTable = new DataTable();
                // The Jet 4.0 OLE DB provider exists only for 32-bit processes, so in a 64-bit
                // process Open throws and the method returns "Error".
                oleDb.OleDbConnection connection = new oleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + source + ";Persist Security Info=False");
                connection.Open();

                oleDb.OleDbDataAdapter dataAdapter = new oleDb.OleDbDataAdapter("SELECT * FROM [SOURCES]", connection);
                oleDb.OleDbCommandBuilder commandBuilder = new oleDb.OleDbCommandBuilder(dataAdapter);
                dataAdapter.Fill(dataTable);
                connection.Close();


                // For example, a NAME of "DB_SOFTCON_DATA" contains DB_SOFTCON and gives "SQL";
                // any other text gives "Access".
                string databseType = dataTable.Rows[0]["NAME"].ToString();
                if (databseType.Contains(@"DB_SOFTCON"))
                {
                    return "SQL";
                }
                else
                {

                    return "Access";
                }
            }
            catch
            {
                return "Error";
            }

        }        
        
        /// <summary>
        /// Keeps the two checkboxes working as a pair: unchecking Access switches to SQL and checks
        /// chk_SQL, so one of the two is always checked after a click. Writing the cached site ID
        /// into txt_BackupFolder raises TextChanged, which refreshes the location label. The cached
        /// ID may still be unset if it has not been read yet.
        /// </summary>
        private void Select_AccessDB()
        {
            if (chk_ACCESS.IsChecked == true)
            {
                Class_References.BackupDBtype = "Access";
                stk_SQL.Visibility = Visibility.Hidden;
                stk_ACCESS.Visibility = Visibility.Visible;
                chk_SQL.IsChecked = false;
                txt_BackupFolder.Text = Class_References.SiteID_Access;
            }
            else
            {
                Class_References.BackupDBtype = "SQL";
                stk_ACCESS.Visibility = Visibility.Hidden;
                stk_SQL.Visibility = Visibility.Visible;
                chk_SQL.IsChecked = true;
                txt_BackupFolder.Text = Class_References.SiteID_SQL;
            }
        }

        /// <summary>
        /// Mirror image of Select_AccessDB, driven by chk_SQL instead.
        /// </summary>
        private void Select_SQLDB()
        {
            if (chk_SQL.IsChecked == true)
            {
                Class_References.BackupDBtype = "SQL";
                stk_ACCESS.Visibility = Visibility.Hidden;
                stk_SQL.Visibility = Visibility.Visible;
                chk_ACCESS.IsChecked = false;
                txt_BackupFolder.Text = Class_References.SiteID_SQL;
            }
            else
            {
                Class_References.BackupDBtype = "Access";
                stk_SQL.Visibility = Visibility.Hidden;
                stk_ACCESS.Visibility = Visibility.Visible;
                chk_ACCESS.IsChecked = true;
                txt_BackupFolder.Text = Class_References.SiteID_Access;
            }
        }

        /// <summary>
        /// Connects to the DB_SOFTCON_DATA catalog using SQL Server authentication with a 10-second
        /// connect timeout, and takes SITE_ID from the first GENERAL row. The login is stored in
        /// Class_References before connecting, so it stays set even when the attempt fails. Any
        /// exception, including an empty GENERAL table, leads to the same error message and leaves
        /// the folder box unchanged.
        /// </summary>
        private void SQL_ConnectionSiteID()
        {
            try
            {
                Class_References.SQLinstance = txt_instance.Text;
                Class_References.Instance_Login = txt_user.Text;
                Class_References.Instance_PW = txt_password.Password;

                SqlConnection dbConnection = new SqlConnection();

                SqlConnectionStringBuilder connectionBuilder = new SqlConnectionStringBuilder();
                connectionBuilder.DataSource = Class_References.SQLinstance;
                connectionBuilder.InitialCatalog = "DB_SOFTCON_DATA";
                connectionBuilder.UserID = Class_References.Instance_Login;
                connectionBuilder.Password = Class_References.Instance_PW;
                connectionBuilder.ConnectTimeout = 10;
                connectionBuilder.UserInstance = false;
                dbConnection.ConnectionString = connectionBuilder.ConnectionString;
                dbConnection.Open();
                DataTable dataTable = new DataTable();
                SqlDataAdapter dataAdapter = new SqlDataAdapter("SELECT * FROM [GENERAL]", dbConnection);
                SqlCommandBuilder commandBuilder = new SqlCommandBuilder(dataAdapter);
                dataAdapter.Fill(dataTable);

                txt_BackupFolder.Text = dataTable.Rows[0]["SITE_ID"].ToString();
                Class_References.SiteID_SQL = dataTable.Rows[0]["SITE_ID"].ToString();
                dbConnection.Close();
            }
            catch
            {
                MessageBox.Show("SQL Database connection error!\nMake sure all required fields are correct", "SQL Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
        }

        /// <summary>
        /// Reads SITE_ID from the first GENERAL row of Access.mdb, which is a different file from
        /// the Database.mdb read by Get_Database_Type. If the file is missing, nothing changes;
        /// other failures, such as an empty table, are not caught and propagate to the caller.
        /// </summary>
        private void Access_ConnectionSiteID()
        {
            string source = @"c:\softwin3\database\Access.mdb";

            if (File.Exists(source))
            {
                DataTable dataTable = new DataTable();
                oleDb.OleDbConnection connection = new oleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + source + ";Persist Security Info=False");
                connection.Open();

                oleDb.OleDbDataAdapter dataAdapter = new oleDb.OleDbDataAdapter("SELECT * FROM [GENERAL]", connection);
                oleDb.OleDbCommandBuilder commandBuilder = new oleDb.OleDbCommandBuilder(dataAdapter);
                dataAdapter.Fill(dataTable);

                txt_BackupFolder.Text = dataTable.Rows[0]["SITE_ID"].ToString();
                Class_References.SiteID_Access = dataTable.Rows[0]["SITE_ID"].ToString();
                connection.Close();
            }
        }

        /// <summary>
        /// Subscribed in the constructor; this handler and SQLConnectionErr only show a message and
        /// do not touch the progress bar or the backup button.
        /// </summary>
        public void SQLDBerror()
        {
            MessageBox.Show("Backup can not create temp SQL database\nDelete existing SQLTemp folder in c:\\Softwin3\\Backup folder\nBackup process will be terminated!", "Database Error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        public void SQLConnectionErr()
        {
            MessageBox.Show("Backup can not connect to SQL Database!\nDatabse error, incorrect Password or Login Name might be the cause\nBackup process will be terminated!", "Database Error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Dispatcher.Invoke runs these UI updates on the page's thread, whichever thread raised
        /// the completion event. It hides the bar, shows the status label and re-enables the backup
        /// button.
        /// </summary>
        private void BackupDone()
        {
            this.Dispatcher.Invoke(() =>
            {
                PBar.Visibility = Visibility.Hidden;
                lbl_BackupStatus.Visibility = Visibility.Visible;
                btn_Backup.IsEnabled = true;
            }, DispatcherPriority.Background);

        }

        private void TriggerPBar()
        {
            Console.WriteLine("Count Backup - " + Class_References.backupCount.ToString());
            // The d suffix makes the division floating-point, so progress moves in eighths: a
            // count of 2 gives 25, 3 gives 37.5 and 8 gives 100.
            this.Dispatcher.Invoke(() => { PBar.Value = (Class_References.backupCount / 8d) * 100; });
        }

        private void txt_BackupFolder_TextChanged(object sender, TextChangedEventArgs e)
        {
            
            // Uses the same access-key escaping as the constructor: "C:\Solnovan_Backups" with
            // site "S01" displays as C:\Solnovan_Backups\Backup_S01. Only the label changes here;
            // the real path is built in btn_Backup_Click.
            string location = txt_BackupLocation.Text.Replace("_", "__");
            lbl_Backup_Loc.Content = "Backup Location: " + location + "\\" + "Backup__" + txt_BackupFolder.Text;
        }
               
        private void btn_Browse_Click(object sender, RoutedEventArgs e)        
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();                        
            dlg.Description = "Select folder where backup files must be stored.";
            // The dialog opens at the default backup root on the application's drive, not at the
            // location currently typed.
            dlg.SelectedPath = drive + "Solnovan_Backups";
            // The result is taken only on OK, so Cancel keeps the location already chosen or typed.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                txt_BackupLocation.Text = dlg.SelectedPath;
            }
            // Focus returns to the location box whether or not a folder was chosen.
            txt_BackupLocation.Focus();
        }
    }
}
