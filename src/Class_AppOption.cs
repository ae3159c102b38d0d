/*
 * One list row: Yes_Bool marks selection, and FilePath, Modified and Size hold text the download
 * window fills from the cloud list and joins into update entries.
 */
namespace ZenreRia
{
    public class Class_AppOption
    {
        public bool Yes_Bool { get; set; }
        /// <summary>
        /// No_Bool belongs to each entry, like Yes_Bool.
        /// </summary>
        public bool No_Bool { get; set; }
        public string FileName { get; set; }

        public string Reference { get; set; }
        public string AppProductName { get; set; }
        public string FilePath { get; set; }
        public string Modified { get; set; }
        public string Size { get; set; }

    }
}
