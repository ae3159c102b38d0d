namespace ZenreRia
{
    public class Class_AppOption
    {
        public bool Yes_Bool { get; set; }
        /// <summary>
        /// No_Bool is static, so one value is shared by every instance, unlike Yes_Bool.
        /// </summary>
        public static bool No_Bool { get; set; }
        public string FileName { get; set; }

        public string Reference { get; set; }
        public string AppProductName { get; set; }
        public string FilePath { get; set; }
        public string Modified { get; set; }
        public string Size { get; set; }

    }
}
