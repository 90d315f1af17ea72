using System;

namespace Install.Common
{
    /// <summary>
    /// Constants of the application
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Start of a method
        /// </summary>
        public const string STR_START = "START";

        /// <summary>
        /// End of a method
        /// </summary>
        public const string STR_END = "END";

        /// <summary>
        /// Value of a progress bar when the work is finished
        /// </summary>
        public const int PROGRESS_MAX = 100;

        /// <summary>
        /// Type of a driver module (the other type is "Software")
        /// </summary>
        public const string ModuleConfigDriver = "Driver";

        /// <summary>
        /// Install option whose next argument is the PDL of the driver
        /// </summary>
        public const string Paramdt = "/dt";

        /// <summary>
        /// Error number of a driver that cannot be installed over a special driver (SETUP-A-001)
        /// </summary>
        public const string NotInstalledSError001 = "001";

        /// <summary>
        /// Path of the readme file, relative to the folder of the application
        /// </summary>
        public const string RelativePathForReadme = "Readme.txt";

        /// <summary>
        /// Path of a satellite resource file: {0} the application folder, {1} the language
        /// </summary>
        public const string ResourcePath = "{0}{1}\\Install.resources.dll";

        /// <summary>
        /// Known folder ID of the Downloads folder (FOLDERID_Downloads)
        /// </summary>
        public static readonly Guid GuidDownload = new Guid("374DE290-123F-4565-9164-39C4925E467B");

        /// <summary>
        /// Characters of a new line
        /// </summary>
        public static readonly char[] NewLine = { '\r', '\n' };
    }
}
