/*
 * Runs a full backup as a chain of static steps, each calling the next. For SQL it connects to the
 * logging database and lists its tables. It keeps the tables whose name-embedded date falls inside
 * the BackupMonths window and copies them into a freshly created DB_SOFTCON_LOGGING_BAK database.
 * It then writes .BAK files of the data, accumulation, audit and filtered logging databases into a
 * Temp folder, while an Access backup instead copies .mdb files into that same folder. Both paths
 * then start PrepareForZip on a background thread, which rotates numbered zip generations in
 * BackupLocation and zips report, config, data and photo files, plus log, audit and accumulation
 * files for Access. The connection con, the table lists and SQLCount are static state handed
 * between steps, and each step reports progress by writing Class_References.backupCount and
 * raising Event_TriggerPBar.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Security.AccessControl;
using System.Globalization;



namespace ZenreRia
{
    public class Class_Backup
    {
        /// <summary>
        /// Shared by the SQL steps: opened on the logging database, reopened on DB_SOFTCON_DATA by
        /// SQL_Backup, and closed by delDB or Detach_SQL_DB.
        /// </summary>
        public static SqlConnection con = new SqlConnection();
        /// <summary>
        /// Command most recently built by query; the other methods create their own local commands.
        /// </summary>
        public static SqlCommand cmd;
        public static SqlDataReader dr;
        public static String ConnString;
        /// <summary>
        /// Names of every table in the logging database, filled by Load_SQLDB_Tables.
        /// </summary>
        public static List<string> TableNamesList = new List<string>();
        /// <summary>
        /// Subset of TableNamesList inside the backup-month window; only these tables are copied
        /// into the BAK database.
        /// </summary>
        public static List<string> TableRequiredTimeList = new List<string>();
        /// <summary>
        /// Progress stage of the SQL steps, 1 to 4; the zip steps add their own offset of 1 to 8 to
        /// it, so the bar keeps rising after the SQL stages. An Access backup adds to whatever an
        /// earlier SQL run in this process left, starting at 0.
        /// </summary>
        public static int SQLCount = 0;
        public static string SQL_DB_Name;
        /// <summary>
        /// Raised when the chain ends, either at the end of PrepareForZip or after a failed
        /// connection.
        /// </summary>
        public static event EventHandler Event_BackupDone;
        public static event EventHandler Event_CreateSQLDBerror;
        public static event EventHandler Event_CreateSQLConnectionErr;
        /// <summary>
        /// Raised after each stage, once backupCount holds the new value.
        /// </summary>
        public static event EventHandler Event_TriggerPBar;
        /// <summary>
        /// Entry point of the SQL backup. A failure to open the connection raises the
        /// connection-error and done events and stops the chain; on success the table listing
        /// follows.
        /// </summary>
        public static void Start_SQL_Conncetion()
        {
            try
            {
                // Closing first allows ConnectionString to be changed, which ADO.NET refuses while
                // the connection is open.
                if (con.State == ConnectionState.Open) { con.Close(); }
                SQL_DB_Name = "DB_SOFTCON_LOGGING";
                // Built from the settings in Class_References, using SQL authentication with a
                // 10-second connect timeout.
                ConnString = "Server=" + Class_References.SQLinstance + ";Database=" + SQL_DB_Name + ";Uid=" + Class_References.Instance_Login + ";Pwd=" + Class_References.Instance_PW + ";Connect Timeout=10;User Instance=false;";
                con.ConnectionString = ConnString;
                con.Open();
            }
            catch
            {
                Event_CreateSQLConnectionErr.Invoke();
                // Done is raised as well, so a failed connection still ends the run for listeners.
                Event_BackupDone.Invoke();
                return;
            }
            Load_SQLDB_Tables();
        }
        /// <summary>
        /// Lists tables through a second, short-lived connection with the same string; in the
        /// "Tables" schema collection the table name sits in column 2. A failure raises the
        /// connection-error event, yet the chain still goes on with the names gathered so far.
        /// </summary>
        public static void Load_SQLDB_Tables()
        {
            // Cleared so that a repeated backup in the same process doesn't keep names from the
            // previous run.
            TableNamesList.Clear();
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnString)) //Open SQL Connection
                {
                    connection.Open();

                    DataTable dt = connection.GetSchema("Tables");

                    foreach (DataRow dr in dt.Rows)
                    {
                        TableNamesList.Add(dr[2].ToString());

                    }
                    connection.Close();
                }
            }
            catch
            {
                Event_CreateSQLConnectionErr.Invoke();
            }
            SQLCount = 1;
            Class_References.backupCount = SQLCount;
            Event_TriggerPBar.Invoke();

            Load_Requierd_tbls();
        }
        /// <summary>
        /// Selects the tables whose name carries a date at characters 4–11 (yyyyMMdd) inside the
        /// window. Example: with BackupMonths 3, FromDate is three months before today, so tables
        /// dated on or after it are kept. BackupMonths 0 keeps every table whose name has 12 or
        /// more characters; a negative value keeps none.
        /// </summary>
        public static void Load_Requierd_tbls()
        {
            // Only a fallback; TryParse overwrites it for every name.
            DateTime tableDate = System.DateTime.Today;

            // Convert.ToInt32 throws for a value that isn't numeric, which stops the chain at this
            // step.
            int BM = Convert.ToInt32(Class_References.BackupMonths);
            DateTime FromDate = System.DateTime.Today.AddMonths((-BM));
           Console.WriteLine("From - " + FromDate.ToString());
            int BkupMonths = Convert.ToInt32(Class_References.BackupMonths);

            Console.WriteLine("Months - " + Class_References.BackupMonths);
            TableRequiredTimeList.Clear();

            foreach (string tblName in TableNamesList)
            {
                // A name shorter than 12 characters can't hold the date, so such a table is never
                // backed up.
                if (tblName.Length >= 12)
                {
                    string strYear = tblName.Substring(4, 4);
                    string strMonth = tblName.Substring(8, 2);
                    string strDay = tblName.Substring(10, 2);
                    string strDate = strYear + "/" + strMonth + "/" + strDay;
                    // Parsed with the current culture. On failure tableDate becomes
                    // DateTime.MinValue, so such a table is dropped under a positive window but
                    // still kept when the window is 0.
                    DateTime.TryParse(strDate, out tableDate);

                    if (BkupMonths == 0)
                    {
                        TableRequiredTimeList.Add(tblName);
                    }
                    else if (BkupMonths > 0)
                    {
                        if (tableDate >= FromDate)
                        {
                            TableRequiredTimeList.Add(tblName);
                            Console.WriteLine("Table Name - " + tblName);
                        }
                    }

                }





            }
            Console.WriteLine(TableRequiredTimeList.Count);
            SQLCount = 2;
            Class_References.backupCount = SQLCount;
            Event_TriggerPBar.Invoke();
            SQL_CreateBAK_Log();
        }
        /// <summary>
        /// Builds the filtered logging copy. An old copy is dropped when its .MDF remains from an
        /// earlier run, and the new database is created on con with its files in SQLTemp. Each
        /// selected table is then copied in with SELECT INTO, which also creates the table. A
        /// failed CREATE raises the database-error event and ends the chain there, without the done
        /// event.
        /// </summary>
        public static void SQL_CreateBAK_Log()
        {

            // A leftover .MDF in SQLTemp means the previous copy may still exist, so it is dropped
            // before CREATE reuses the same name and files.
            if (File.Exists(@"c:\softwin3\Backup\SQLTemp\DB_SOFTCON_LOGGING_BAK.MDF") == true)
            {

                string strQr = "USE master;DROP DATABASE IF EXISTS DB_SOFTCON_LOGGING_BAK;";
                SqlCommand cmd = new SqlCommand(strQr, con);
                cmd.ExecuteNonQuery();
            }

            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\SQLTemp"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\SQLTemp");
            }

            try
            {
                SqlConnection myConn = new SqlConnection(@"Server=" + Class_References.SQLinstance + ";Integrated security=SSPI;database=master");

                string myStatement = @"CREATE DATABASE DB_SOFTCON_LOGGING_BAK ON PRIMARY (NAME = DB_SOFTCON_LOGGING_BAK, FILENAME = 'C:\softwin3\Backup\SQLTemp\DB_SOFTCON_LOGGING_BAK.mdf', SIZE = 2MB, MAXSIZE = UNLIMITED, FILEGROWTH = 10%)LOG ON (NAME = DB_SOFTCON_LOGGING_BAK_Log, FILENAME = 'C:\softwin3\Backup\SQLTemp\DB_SOFTCON_LOGGING_BAK.ldf', SIZE = 2MB, MAXSIZE = UNLIMITED, FILEGROWTH = 10%)";

                SqlCommand myCommand = new SqlCommand(myStatement, con);

                myCommand.ExecuteNonQuery();
            }
            catch
            {
                Event_CreateSQLDBerror.Invoke();
                return;
            }
            foreach (string tblName in TableRequiredTimeList)
            {
                // Doubling ] escapes it inside the bracketed identifier, so a table named a]b
                // becomes [a]]b].
                string safeName = tblName.Replace("]", "]]");
                string strQr = @"SELECT * INTO DB_SOFTCON_LOGGING_BAK.dbo.[" + safeName + "] FROM DB_SOFTCON_LOGGING.dbo.[" + safeName + "]";
                SqlCommand cmd = new SqlCommand(strQr, con);
                // A failing table is logged and skipped, so one bad table doesn't stop the rest.
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            SQLCount = 3;
            Class_References.backupCount = SQLCount;
            Event_TriggerPBar.Invoke();
            SQL_Backup();
        }
        /// <summary>
        /// Reconnects con to DB_SOFTCON_DATA and writes four .BAK files into Temp, one query per
        /// database, then hands off to PrepareForZip on a background thread. con stays open on
        /// return, because ZipData later drops the logging copy through it.
        /// </summary>
        public static void SQL_Backup()
        {
            if (con.State == ConnectionState.Open) { con.Close(); }
            String login, password, instance, constr;
            instance = Class_References.SQLinstance;
            login = Class_References.Instance_Login;
            password = Class_References.Instance_PW;


            constr = "Server=" + instance + ";Database=DB_SOFTCON_DATA;Uid=" + login + ";Pwd=" + password + ";Connect Timeout=10;User Instance=false;";
            con.ConnectionString = constr;
            con.Open();

            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\Temp"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\Temp");
            }

            string filename_Data, filename_Accume, filename_Audit, filename_Logging;

            filename_Data = @"c:\softwin3\Backup\Temp\DB_SOFTCON_DATA.BAK";
            filename_Accume = @"c:\softwin3\Backup\Temp\DB_SOFTCON_ACCUME.BAK";
            filename_Audit = @"c:\softwin3\Backup\Temp\DB_SOFTCON_AUDIT.BAK";
            filename_Logging = @"c:\softwin3\Backup\Temp\DB_SOFTCON_LOGGING_BAK.BAK";

            // NOINIT appends to any backup set already in the file instead of overwriting it.
            query(@"Backup database DB_SOFTCON_DATA to disk='" + filename_Data + "' with NOINIT");
            Console.WriteLine("DB_Data");
            query(@"Backup database DB_SOFTCON_ACCUME to disk='" + filename_Accume + "'");
            Console.WriteLine("DB_Accume");

            query(@"Backup database DB_SOFTCON_AUDIT to disk='" + filename_Audit + "'");
            Console.WriteLine("DB_Audit");

            // The filtered copy is backed up rather than the full logging database, so the archive
            // holds only tables inside the month window.
            query(@"Backup database DB_SOFTCON_LOGGING_BAK to disk='" + filename_Logging + "'");
            Console.WriteLine("DB_Logging");

            // As a background thread it doesn't block the caller and doesn't keep the process
            // alive on exit.
            t_PrepareForZip = new Thread(PrepareForZip);
            t_PrepareForZip.IsBackground = true;
            t_PrepareForZip.Start();
        }
        /// <summary>
        /// ROLLBACK IMMEDIATE forces other connections off the logging copy, then sp_detach_db
        /// detaches it so its files stay on disk unattached; con is closed afterwards.
        /// </summary>
        public static void Detach_SQL_DB()
        {
            string strQr = "USE master;ALTER DATABASE DB_SOFTCON_LOGGING_BAK SET SINGLE_USER WITH ROLLBACK IMMEDIATE; EXEC sp_detach_db @dbname = N'DB_SOFTCON_LOGGING_BAK'";
            SqlCommand cmd = new SqlCommand(strQr, con);
            cmd.ExecuteNonQuery();
            con.Close();
            Console.WriteLine("detached");
        }
        /// <summary>
        /// Runs one statement on con; CommandTimeout 0 removes the time limit, which long backups
        /// can need. Each call sets SQLCount to 4, so all four backups show as a single stage.
        /// </summary>
        public static void query(string que)
        {
            cmd = new SqlCommand(que, con);
            cmd.CommandTimeout = 0;
            cmd.ExecuteNonQuery();

            SQLCount = 4;
            Class_References.backupCount = SQLCount;
            Event_TriggerPBar.Invoke();
        }
        /// <summary>
        /// Access alternative to the SQL chain: copies only the top-level .mdb files of the
        /// database folder into Temp, overwriting same-named files, then starts the same zip
        /// thread.
        /// </summary>
        public static void Access_Backup()
        {
            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\Temp"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\Temp");
            }

            String source_dir = @"c:\softwin3\Database";
            String destination_dir = @"c:\softwin3\Backup\Temp";
            string[] mdbfiles = System.IO.Directory.GetFiles(source_dir, "*.mdb", System.IO.SearchOption.TopDirectoryOnly);

            foreach (string f in mdbfiles)
                System.IO.File.Copy(f, f.Replace(source_dir, destination_dir), true);

            t_PrepareForZip = new Thread(PrepareForZip);
            t_PrepareForZip.IsBackground = true;
            t_PrepareForZip.Start();
        }
        public static Thread t_StartBackup;
        public static Thread t_PrepareForZip;
        public static Thread t_ZipRpt, t_ZipConfig, t_ZipData;
        /// <summary>
        /// Runs on its own thread. It rotates earlier archives so each new one can be written as
        /// plain Name.zip, then calls the zip methods in a fixed order and raises the done event.
        /// Example with BackupSets 3: every .003 file is deleted, .002 moves to .003, .001 to .002,
        /// and the plain .zip to .001.
        /// </summary>
        public static void PrepareForZip()
        {
            Console.WriteLine(Class_References.BackupLocation);
            if (!System.IO.Directory.Exists(Class_References.BackupLocation))
            {
                System.IO.Directory.CreateDirectory(Class_References.BackupLocation);
            }

            // The oldest generation is deleted first, because File.Move throws when its target
            // already exists.
            if (File.Exists(Class_References.BackupLocation + "\\DataBackup.00" + Class_References.BackupSets + ".zip")) { File.Delete(Class_References.BackupLocation + "\\DataBackup.00" + Class_References.BackupSets + ".zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\ReportFiles.00" + Class_References.BackupSets + ".zip")) { File.Delete(Class_References.BackupLocation + "\\ReportFiles.00" + Class_References.BackupSets + ".zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\ConfigFiles.00" + Class_References.BackupSets + ".zip")) { File.Delete(Class_References.BackupLocation + "\\ConfigFiles.00" + Class_References.BackupSets + ".zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\PhotoFiles.00" + Class_References.BackupSets + ".zip")) { File.Delete(Class_References.BackupLocation + "\\PhotoFiles.00" + Class_References.BackupSets + ".zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\LogFiles.00" + Class_References.BackupSets + ".zip")) { File.Delete(Class_References.BackupLocation + "\\LogFiles.00" + Class_References.BackupSets + ".zip"); }
            // Audit and accumulation archives are made only for Access, so only then are they
            // rotated; LogFiles is rotated either way.
            if (Class_References.BackupDBtype == "Access")
            {
                if (File.Exists(Class_References.BackupLocation + "\\AuditFiles.00" + Class_References.BackupSets + ".zip")) { File.Delete(Class_References.BackupLocation + "\\AuditFiles.00" + Class_References.BackupSets + ".zip"); }
                if (File.Exists(Class_References.BackupLocation + "\\AccumeFiles.00" + Class_References.BackupSets + ".zip")) { File.Delete(Class_References.BackupLocation + "\\AccumeFiles.00" + Class_References.BackupSets + ".zip"); }
            }

            // Number of numbered moves is BackupSets minus one, so a value of 1 skips the loop and
            // only the plain .zip becomes .001.
            int bCnt = Convert.ToInt32(Class_References.BackupSets) - 1;

            int n = bCnt;

            // Walks from the highest generation down, so each move lands in the slot that was just
            // vacated.
            for (int i = 0; i < bCnt; i++)
            {
                if (File.Exists(Class_References.BackupLocation + "\\DataBackup.00" + Convert.ToString(n) + ".zip")) { File.Move(Class_References.BackupLocation + "\\DataBackup.00" + Convert.ToString(n) + ".zip", Class_References.BackupLocation + "\\DataBackup.00" + Convert.ToString(n + 1) + ".zip"); }
                if (File.Exists(Class_References.BackupLocation + "\\ReportFiles.00" + Convert.ToString(n) + ".zip")) { File.Move(Class_References.BackupLocation + "\\ReportFiles.00" + Convert.ToString(n) + ".zip", Class_References.BackupLocation + "\\ReportFiles.00" + Convert.ToString(n + 1) + ".zip"); }
                if (File.Exists(Class_References.BackupLocation + "\\ConfigFiles.00" + Convert.ToString(n) + ".zip")) { File.Move(Class_References.BackupLocation + "\\ConfigFiles.00" + Convert.ToString(n) + ".zip", Class_References.BackupLocation + "\\ConfigFiles.00" + Convert.ToString(n + 1) + ".zip"); }
                if (File.Exists(Class_References.BackupLocation + "\\PhotoFiles.00" + Convert.ToString(n) + ".zip")) { File.Move(Class_References.BackupLocation + "\\PhotoFiles.00" + Convert.ToString(n) + ".zip", Class_References.BackupLocation + "\\PhotoFiles.00" + Convert.ToString(n + 1) + ".zip"); }
                if (File.Exists(Class_References.BackupLocation + "\\LogFiles.00" + Convert.ToString(n) + ".zip")) { File.Move(Class_References.BackupLocation + "\\LogFiles.00" + Convert.ToString(n) + ".zip", Class_References.BackupLocation + "\\LogFiles.00" + Convert.ToString(n + 1) + ".zip"); }

                if (Class_References.BackupDBtype == "Access")
                {
                    if (File.Exists(Class_References.BackupLocation + "\\AuditFiles.00" + Convert.ToString(n) + ".zip")) { File.Move(Class_References.BackupLocation + "\\AuditFiles.00" + Convert.ToString(n) + ".zip", Class_References.BackupLocation + "\\AuditFiles.00" + Convert.ToString(n + 1) + ".zip"); }
                    if (File.Exists(Class_References.BackupLocation + "\\AccumeFiles.00" + Convert.ToString(n) + ".zip")) { File.Move(Class_References.BackupLocation + "\\AccumeFiles.00" + Convert.ToString(n) + ".zip", Class_References.BackupLocation + "\\AccumeFiles.00" + Convert.ToString(n + 1) + ".zip"); }
                }
                n--;
            }

            // The last archive must move away, because ZipFile.CreateFromDirectory throws if the
            // zip already exists.
            if (File.Exists(Class_References.BackupLocation + "\\DataBackup.zip")) { File.Move(Class_References.BackupLocation + "\\DataBackup.zip", Class_References.BackupLocation + "\\DataBackup.001.zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\ReportFiles.zip")) { File.Move(Class_References.BackupLocation + "\\ReportFiles.zip", Class_References.BackupLocation + "\\ReportFiles.001.zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\ConfigFiles.zip")) { File.Move(Class_References.BackupLocation + "\\ConfigFiles.zip", Class_References.BackupLocation + "\\ConfigFiles.001.zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\PhotoFiles.zip")) { File.Move(Class_References.BackupLocation + "\\PhotoFiles.zip", Class_References.BackupLocation + "\\PhotoFiles.001.zip"); }
            if (File.Exists(Class_References.BackupLocation + "\\LogFiles.zip")) { File.Move(Class_References.BackupLocation + "\\LogFiles.zip", Class_References.BackupLocation + "\\LogFiles.001.zip"); }
            if (Class_References.BackupDBtype == "Access")
            {
                if (File.Exists(Class_References.BackupLocation + "\\AuditFiles.zip")) { File.Move(Class_References.BackupLocation + "\\AuditFiles.zip", Class_References.BackupLocation + "\\AuditFiles.001.zip"); }
                if (File.Exists(Class_References.BackupLocation + "\\AccumeFiles.zip")) { File.Move(Class_References.BackupLocation + "\\AccumeFiles.zip", Class_References.BackupLocation + "\\AccumeFiles.001.zip"); }
            }


            // The offsets 1 to 8 added to SQLCount follow the order in which the zip steps run
            // here.
            Class_References.backupCount = 1 + SQLCount;
            Event_TriggerPBar.Invoke();
            // ZipData also removes Temp, SQLTemp and the logging copy, so it has to run after the
            // .BAK files are written.
            ZipRPT();
            ZipConfig();
            ZipData();
            ZipPhoto();
            if (Class_References.BackupDBtype == "Access")
            {
                ZipLog();
                ZipAudit();
                ZipAccume();
            }
            Event_BackupDone.Invoke();

        }
        /// <summary>
        /// Zips everything in Temp, the .BAK or .mdb files, into DataBackup.zip and deletes Temp. A
        /// failure shows a message box, but the cleanup and progress steps below still run.
        /// </summary>
        public static void ZipData()
        {
            try
            {
                string sourceFolder = @"c:\softwin3\Backup\Temp";
                string zipFile = Class_References.BackupLocation + "\\DataBackup.zip";
                ZipFile.CreateFromDirectory(sourceFolder, zipFile);
                System.IO.Directory.Delete(@"c:\softwin3\Backup\Temp", true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Backup can not create the database backup file!\n" + ex.Message, "Backup Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // For SQL, the logging copy is dropped before SQLTemp is deleted, since its .mdf and
            // .ldf live there while it is attached.
            if (Class_References.BackupDBtype == "SQL")
            {
                delDB();

                System.IO.Directory.Delete(@"c:\softwin3\Backup\SQLTemp", true);
            }

            Class_References.backupCount = 4 + SQLCount;
            Event_TriggerPBar.Invoke();
        }
        /// <summary>
        /// Drops the logging copy through con and then closes con, which ends the SQL connection
        /// for this run.
        /// </summary>
        public static void delDB()
        {
            string strQr = "USE master;DROP DATABASE IF EXISTS DB_SOFTCON_LOGGING_BAK;";
            SqlCommand cmd = new SqlCommand(strQr, con);
            cmd.ExecuteNonQuery();
            con.Close();
        }
        /// <summary>
        /// Adds one allow or deny rule for an account to a file's access list; the whole list is
        /// read, extended and written back.
        /// </summary>
        public static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity fSecurity = File.GetAccessControl(fileName);
            // Add the FileSystemAccessRule to the security settings. 
            fSecurity.AddAccessRule(new FileSystemAccessRule(account,
                rights, controlType));

            // Set the new access settings.
            File.SetAccessControl(fileName, fSecurity);

        }
        /// <summary>
        /// Copies the .rpt files from the database folder into a staging folder, zips that folder
        /// into ReportFiles.zip and deletes it. The staging folder is created even when there are
        /// no reports, so an archive is written in any case.
        /// </summary>
        public static void ZipRPT()
        {
            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\RPT_Files"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\RPT_Files");
            }
            string[] f = System.IO.Directory.GetFiles(@"c:\softwin3\database", "*.rpt");


            foreach (string pathname in f)
            {
                var fi = new System.IO.FileInfo(pathname);
                File.Copy(pathname, (@"c:\softwin3\Backup\RPT_Files\" + fi.Name), true);

            }



            string sourceFolder = @"c:\softwin3\Backup\RPT_Files";
            string zipFile = Class_References.BackupLocation + "\\ReportFiles.zip";


            {
                ZipFile.CreateFromDirectory(sourceFolder, zipFile);
            }
            System.IO.Directory.Delete(@"c:\softwin3\Backup\RPT_Files", true);

            Class_References.backupCount = 2 + SQLCount;
            Event_TriggerPBar.Invoke();
        }
        /// <summary>
        /// Zips the photo folder directly, without staging; the folder must exist or
        /// CreateFromDirectory throws.
        /// </summary>
        public static void ZipPhoto()
        {
            string sourceFolder = @"c:\softwin3\photo";
            string zipFile = Class_References.BackupLocation + "\\PhotoFiles.zip";



            ZipFile.CreateFromDirectory(sourceFolder, zipFile);

            Class_References.backupCount = 5 + SQLCount;
            Event_TriggerPBar.Invoke();
        }
        /// <summary>
        /// Same staging pattern as ZipRPT, applied to the .mdb files in the config folder.
        /// </summary>
        public static void ZipConfig()
        {
            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\Config_Files"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\Config_Files");
            }

            string[] f = System.IO.Directory.GetFiles(@"c:\softwin3\config", "*.mdb");


            foreach (string pathname in f)
            {
                var fi = new System.IO.FileInfo(pathname);
                File.Copy(pathname, (@"c:\softwin3\Backup\Config_Files\" + fi.Name), true);

            }



            string sourceFolder = @"c:\softwin3\Backup\Config_Files";
            string zipFile = Class_References.BackupLocation + "\\ConfigFiles.zip";

            {
                ZipFile.CreateFromDirectory(sourceFolder, zipFile);

            }
            System.IO.Directory.Delete(@"c:\softwin3\Backup\Config_Files", true);
            Class_References.backupCount = 3 + SQLCount;
            Event_TriggerPBar.Invoke();


        }
        /// <summary>
        /// Stages the .mdb files of the log folder whose name carries a date inside the
        /// BackupMonths window, zips them into LogFiles.zip and removes the staging folder.
        /// Characters 2–7 of the name are read as MMddyy, so every name needs at least eight
        /// characters or Substring throws.
        /// </summary>
        public static void ZipLog()
        {

            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\Log_Files"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\Log_Files");
            }

            string[] f = System.IO.Directory.GetFiles(@"c:\softwin3\log", "*.mdb");


            // FromDate is today minus BackupMonths months; BackupMonths 0 copies every file and a
            // negative value copies none.
            int BM = Convert.ToInt32(Class_References.BackupMonths);
            DateTime FromDate = System.DateTime.Today.AddMonths((-BM));

            Console.WriteLine(FromDate);

            foreach (string pathname in f)
            {
                var fi = new System.IO.FileInfo(pathname);

                string mn = fi.Name.Substring(2, 2);
                string dy = fi.Name.Substring(4, 2);
                string yr = fi.Name.Substring(6, 2);

                string fdate = mn + "/" + dy + "/" + yr;

                // The name holds the month, day and year in that order, whatever the culture; a
                // name that does not parse counts as old.
                DateTime.TryParseExact(fdate, "MM/dd/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d);

                BM = Convert.ToInt32(Class_References.BackupMonths);
                if (BM == 0)
                {
                    File.Copy(pathname, (@"c:\softwin3\Backup\Log_Files\" + fi.Name), true);
                }
                else if (BM > 0)
                {
                    // Files dated on or after FromDate are kept; an unparsed name leaves d at
                    // DateTime.MinValue and so is left out.
                    if (d >= FromDate)
                    {
                        File.Copy(pathname, (@"c:\softwin3\Backup\Log_Files\" + fi.Name), true);
                    }
                }

            }



            string sourceFolder = @"c:\softwin3\Backup\Log_Files";
            string zipFile = Class_References.BackupLocation + "\\LogFiles.zip";


            {
                ZipFile.CreateFromDirectory(sourceFolder, zipFile);

            }
            System.IO.Directory.Delete(@"c:\softwin3\Backup\Log_Files", true);

            Class_References.backupCount = 6 + SQLCount;
            Event_TriggerPBar.Invoke();

        }
        /// <summary>
        /// Applies the same filter as ZipLog to the Audit folder, writing AuditFiles.zip. A missing
        /// folder returns at once, so no archive is written and this step's progress event isn't
        /// raised.
        /// </summary>
        public static void ZipAudit()
        {
            string[] f = null;

            if (System.IO.Directory.Exists(@"c:\softwin3\Audit"))
            {
                f = System.IO.Directory.GetFiles(@"c:\softwin3\Audit", "*.mdb");
            }
            else
            {
                return;
            }

            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\Audit_Files"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\Audit_Files");
            }


            int BM = Convert.ToInt32(Class_References.BackupMonths);
            DateTime FromDate = System.DateTime.Today.AddMonths((-BM));
            Console.WriteLine(FromDate);

            foreach (string pathname in f)
            {
                var fi = new System.IO.FileInfo(pathname);

                string mn = fi.Name.Substring(2, 2);
                string dy = fi.Name.Substring(4, 2);
                string yr = fi.Name.Substring(6, 2);

                string fdate = mn + "/" + dy + "/" + yr;

                // The name holds the month, day and year in that order, whatever the culture; a
                // name that does not parse counts as old.
                DateTime.TryParseExact(fdate, "MM/dd/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d);
                BM = Convert.ToInt32(Class_References.BackupMonths);
                if (BM == 0)
                {
                    File.Copy(pathname, (@"c:\softwin3\Backup\Audit_Files\" + fi.Name), true);
                }
                else if (BM > 0)
                {
                    if (d >= FromDate)
                    {
                        File.Copy(pathname, (@"c:\softwin3\Backup\Audit_Files\" + fi.Name), true);
                    }
                }

            }



            string sourceFolder = @"c:\softwin3\Backup\Audit_Files";
            string zipFile = Class_References.BackupLocation + "\\AuditFiles.zip";


            {
                ZipFile.CreateFromDirectory(sourceFolder, zipFile);
            }
            System.IO.Directory.Delete(@"c:\softwin3\Backup\Audit_Files", true);

            Class_References.backupCount = 7 + SQLCount;
            Event_TriggerPBar.Invoke();
        }
        /// <summary>
        /// Same as ZipAudit, for the Accume folder, writing AccumeFiles.zip.
        /// </summary>
        public static void ZipAccume()
        {
            string[] f = null;

            if (System.IO.Directory.Exists(@"c:\softwin3\Accume"))
            {
                f = System.IO.Directory.GetFiles(@"c:\softwin3\Accume", "*.mdb");
            }
            else
            {
                return;
            }
            if (!System.IO.Directory.Exists(@"c:\softwin3\Backup\Accume_Files"))
            {
                System.IO.Directory.CreateDirectory(@"c:\softwin3\Backup\Accume_Files");
            }


            int BM = Convert.ToInt32(Class_References.BackupMonths);
            DateTime FromDate = System.DateTime.Today.AddMonths((-BM));

            foreach (string pathname in f)
            {
                var fi = new System.IO.FileInfo(pathname);

                string mn = fi.Name.Substring(2, 2);
                string dy = fi.Name.Substring(4, 2);
                string yr = fi.Name.Substring(6, 2);

                string fdate = mn + "/" + dy + "/" + yr;

                // The name holds the month, day and year in that order, whatever the culture; a
                // name that does not parse counts as old.
                DateTime.TryParseExact(fdate, "MM/dd/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d);
                BM = Convert.ToInt32(Class_References.BackupMonths);
                if (BM == 0)
                {
                    File.Copy(pathname, (@"c:\softwin3\Backup\Accume_Files\" + fi.Name), true);
                }
                else if (BM > 0)
                {
                    if (d >= FromDate)
                    {
                        File.Copy(pathname, (@"c:\softwin3\Backup\Accume_Files\" + fi.Name), true);
                    }
                }

            }



            string sourceFolder = @"c:\softwin3\Backup\Accume_Files";
            string zipFile = Class_References.BackupLocation + "\\AccumeFiles.zip";


            {
                ZipFile.CreateFromDirectory(sourceFolder, zipFile);
            }
            System.IO.Directory.Delete(@"c:\softwin3\Backup\Accume_Files", true);
            Class_References.backupCount = 8 + SQLCount;
            Event_TriggerPBar.Invoke();
        }
    }
}
