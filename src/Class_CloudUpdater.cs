/*
 * Brings a local folder in line with a cloud file list. Each entry of
 * Class_References.UpdatefileList is matched by relative path with the files found locally, and
 * only files that are missing or differ in size or timestamp are downloaded. Both sides keep paths
 * with forward slashes and compare them without case, so the two dictionaries line up. Progress
 * goes out through the static events, and the escape flag in Class_References can stop the loop
 * between files.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;

namespace ZenreRia
{
    public class CloudUpdater
    {
        public static event EventHandler evn_TriggerFileCount;
        public static event EventHandler evn_TriggerDownloadCount ;
        public static event EventHandler evn_TriggerUptoDateCount;
        public static event EventHandler evn_TriggerUpdateDone;
        static string baseUrl = "https://downloads.example/Downloads/Softcon_USB";

        // PUBLIC METHOD

        public static void Update( string localFolder)
        {
            Dictionary<string, FileEntryDown> cloudFiles = LoadCloudFileList();

            Dictionary<string, FileEntryDown> localFiles = BuildLocalFileList(localFolder);

            Console.WriteLine("Cloud files:");
            foreach (var kv in cloudFiles) Console.WriteLine(kv.Key);
            Console.WriteLine("");

            Console.WriteLine("Local files:");
            foreach (var kv in localFiles) { Console.WriteLine(kv.Key); }

            WebClient wc = new WebClient();

            foreach (var kv in cloudFiles)
            {
                // Checked before each file; the flag is reset so the next update isn't cancelled
                // at once. After the break, the done event after the loop fires as well.
                if (Class_References.escapekeyDownLoad)
                {
                    Class_References.escapekeyDownLoad = false;
                    evn_TriggerUpdateDone.Invoke();
                    break;
                }
                evn_TriggerFileCount.Invoke();

                string relativePath = kv.Key;
                DateTime cloudDate = kv.Value.Date;
                long cloudSize = kv.Value.Size;

                bool needDownload = true;

                FileEntryDown localInfo;

                // A file missing locally is always downloaded. Example: equal sizes with times 3 s
                // apart count as current, while a one-byte size difference downloads whatever the
                // times.
                if (localFiles.TryGetValue(relativePath, out localInfo))
                {
                    Console.WriteLine(relativePath);

                    Console.WriteLine("Local : " + localInfo.Date.ToString());
                    Console.WriteLine("Cloud : " + cloudDate.ToString());

                    Console.WriteLine("SizeL : " + localInfo.Size.ToString());
                    Console.WriteLine("SizeC : " + cloudSize.ToString());

                    Console.WriteLine("");

                    // Compare date and size
                    if (localInfo.Size == cloudSize &&
                        Math.Abs((localInfo.Date - cloudDate).TotalSeconds) < 5)
                    {
                        needDownload = false;
                    }
                }
                if (needDownload)
                {
                    Console.WriteLine("Downloading: " + relativePath);

                    // Full local path  
                    string localPath = Path.Combine(localFolder, relativePath.Replace("/", "\\"));

                    // Skips list entries such as ../x that resolve outside localFolder; no count
                    // event is raised for them.
                    if (!IsInsideFolder(localFolder, localPath))
                    {
                        Console.WriteLine("Skipping: " + relativePath);
                        continue;
                    }

                    string dir = Path.GetDirectoryName(localPath);
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

                    // SAFELY DOWNLOAD FIRST → TEMP

                    string tempPath = localPath + ".tmp";


                    // Downloading to .tmp leaves the existing file intact if the download throws.
                    wc.DownloadFile(baseUrl +"/" + relativePath, tempPath);

                    // NOW replace original  
                    if (File.Exists(localPath))
                        File.Delete(localPath);

                    File.Move(tempPath, localPath);

                    // Use cloud timestamp  
                    File.SetLastWriteTime(localPath, cloudDate);
                  
                    // Gives the download-count handler the path of the file just downloaded.
                    Class_References.stringtoremove = relativePath;
                    evn_TriggerDownloadCount.Invoke();
                }
                else
                {
                    evn_TriggerUptoDateCount.Invoke();
                }
            }
            evn_TriggerUpdateDone.Invoke();
            Console.WriteLine("Update complete");
        }

        // PRIVATE HELPERS

        private static bool IsInsideFolder(string folder, string path)
        {
            // The trailing separator stops a sibling such as C:\app2 from matching the root
            // C:\app; an empty folder means the current directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd('\\', '/') + "\\";
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each line must be path|date|size. Fewer than three fields throws, dates are parsed with
        /// the current culture, and a repeated path keeps its last line.
        /// </summary>
        private static Dictionary<string, FileEntryDown> LoadCloudFileList()
        {
            Dictionary<string, FileEntryDown> dict = new Dictionary<string, FileEntryDown>(StringComparer.OrdinalIgnoreCase);

            foreach (string line in Class_References.UpdatefileList)
            { 
                var parts = line.Split('|');

              

                FileEntryDown info = new FileEntryDown();
                info.Date = DateTime.Parse(parts[1]);
                info.Size = long.Parse(parts[2]);

                string relativePath = parts[0].Trim().Replace("\\", "/");
                dict[relativePath] = info;
            }

           

            return dict;
        }

        /// <summary>
        /// Lists every file below folder except .log and .pptx files, keyed by the path after
        /// folder with forward slashes, so folder\sub\a.dll becomes sub/a.dll. Excluded files never
        /// match, so a cloud entry with those extensions is always downloaded.
        /// </summary>
        private static Dictionary<string, FileEntryDown> BuildLocalFileList(string folder)
        {
            Dictionary<string, FileEntryDown> dict = new Dictionary<string, FileEntryDown>(StringComparer.OrdinalIgnoreCase);

            string[] files = Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories);

            foreach (string file in files)
            {
                if (file.EndsWith(".log", StringComparison.OrdinalIgnoreCase) ||
                    file.EndsWith(".pptx", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Console.WriteLine(file);

                string relativePath = file.Substring(folder.Length)
                                          .TrimStart('\\', '/')
                                          .Replace("\\", "/");

                FileInfo fi = new FileInfo(file);

               

                FileEntryDown info = new FileEntryDown();
                // Update sets this time to the cloud time after each download, so the next run
                // sees the file as current.
                info.Date = fi.LastWriteTime;
                info.Size = fi.Length;

                dict[relativePath] = info;
            }

            return dict;
        }
    }

    // Simple class to hold relative file info
    public class FileEntryDown
    {
        public DateTime Date;
        public long Size;
    }
}
