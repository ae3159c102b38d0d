using System.IO;
using Xunit;

namespace ZenreRia.Tests
{
    public class UpdateSoftwin3Tests
    {
        [Fact]
        public void Finds_the_updates_folder_at_any_depth_ignoring_case()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string updates = Path.Combine(root, "Solnovan", "SoftWare", "sw3_updates");
            Directory.CreateDirectory(updates);
            try
            {
                Assert.Equal(updates, Class_DirectoryFinder.FindDirectory(root, "SW3_Updates"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void A_missing_root_throws()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.Throws<DirectoryNotFoundException>(() => Class_DirectoryFinder.FindDirectory(root, "SW3_Updates"));
        }
    }
}
