using System;
using System.IO;
using Xunit;

namespace ZenreRia.Tests
{
    // CloudUpdater.Update reads its list from Class_References.UpdatefileList, in the
    // "path|modified|size" form that Window_DownloadDocs.btn_Start_Click builds.
    public class DownloadDocumentsTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        int files, downloads, upToDate, done;

        public DownloadDocumentsTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Manuals"));
            CloudUpdater.evn_TriggerFileCount += OnFile;
            CloudUpdater.evn_TriggerDownloadCount += OnDownload;
            CloudUpdater.evn_TriggerUptoDateCount += OnUpToDate;
            CloudUpdater.evn_TriggerUpdateDone += OnDone;
            Class_References.UpdatefileList.Clear();
        }

        void OnFile() { files++; }
        void OnDownload() { downloads++; }
        void OnUpToDate() { upToDate++; }
        void OnDone() { done++; }

        static string Line(string path, DateTime modified, long size)
        {
            return path + "|" + modified.ToString() + "|" + size;
        }

        [Fact]
        public void Current_file_is_counted_up_to_date_and_a_path_outside_the_folder_is_skipped()
        {
            string local = Path.Combine(folder, "Manuals", "Guide.pdf");
            File.WriteAllText(local, "1234567890");
            DateTime modified = new DateTime(2026, 3, 1, 10, 0, 0);
            File.SetLastWriteTime(local, modified);
            Class_References.UpdatefileList.Add(Line("Manuals/Guide.pdf", modified.AddSeconds(3), 10));
            Class_References.UpdatefileList.Add(Line("../x.txt", modified, 5));

            CloudUpdater.Update(folder);

            Assert.Equal(2, files);
            Assert.Equal(1, upToDate);
            Assert.Equal(0, downloads);
            Assert.Equal(1, done);
            Assert.False(File.Exists(Path.Combine(folder, "..", "x.txt")));
            Assert.Single(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void Escape_set_before_the_run_stops_it_and_raises_done()
        {
            Class_References.UpdatefileList.Add(Line("Manuals/New.pdf", DateTime.Now, 10));
            Class_References.escapekeyDownLoad = true;

            CloudUpdater.Update(folder);

            Assert.Equal(0, files);
            Assert.Equal(0, downloads);
            Assert.True(done > 0);
            Assert.False(Class_References.escapekeyDownLoad);
        }

        public void Dispose()
        {
            CloudUpdater.evn_TriggerFileCount -= OnFile;
            CloudUpdater.evn_TriggerDownloadCount -= OnDownload;
            CloudUpdater.evn_TriggerUptoDateCount -= OnUpToDate;
            CloudUpdater.evn_TriggerUpdateDone -= OnDone;
            Class_References.UpdatefileList.Clear();
            Class_References.escapekeyDownLoad = false;
            Directory.Delete(folder, true);
        }
    }
}
