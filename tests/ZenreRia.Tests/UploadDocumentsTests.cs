using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ZenreRia.Tests
{
    public class UploadDocumentsTests
    {
        [Fact]
        public void Local_list_holds_documents_by_forward_slash_path_and_leaves_out_program_and_temporary_files()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Manuals"));
            try
            {
                foreach (string name in new[] { "ZenreRia.exe", "SC_BackupFiles.exe", "filelist.txt", "desktop.ini", "~Guide.docx", "copy.tmp", "run.log", "Readme.pdf" })
                {
                    File.WriteAllText(Path.Combine(folder, name), "x");
                }
                string guide = Path.Combine(folder, "Manuals", "Guide.pdf");
                File.WriteAllText(guide, "12345");
                DateTime modified = new DateTime(2026, 3, 1, 10, 0, 0);
                File.SetLastWriteTime(guide, modified);

                var list = SmartPublisher.BuildLocalFileList(folder);

                Assert.Equal(new[] { "Manuals/Guide.pdf", "Readme.pdf" }, list.Keys.OrderBy(k => k, StringComparer.Ordinal));
                Assert.Equal(5, list["Manuals/Guide.pdf"].Size);
                Assert.Equal(modified, list["Manuals/Guide.pdf"].Date);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
