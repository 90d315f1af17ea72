/*
 * Chooses the package downloader the same way as the condition checker factory. IsDummyMode
 * selects DummyGetPackagePath or GetPackagePath, each built on the first Create call and then
 * reused from its static property. Reuse matters for GetPackagePath because it keeps the module
 * being downloaded in an instance field, so every caller shares that one field.
 */
namespace Install.Model.PackageDownloader
{
    /// <summary>
    /// GetPackagePathFactory
    /// </summary>
    public static class GetPackagePathFactory
    {
        /// <summary>
        /// IsDummyMode
        /// </summary>
        public static bool IsDummyMode
        {
            get;
            set;
        }

        /// <summary>
        /// DummyGetPackagePath
        /// </summary>
        public static DummyGetPackagePath DummyGetPackagePath
        {
            get;
            set;
        }

        /// <summary>
        /// GetPackagePath
        /// </summary>
        public static GetPackagePath GetPackagePath
        {
            get;
            set;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <returns></returns>
        public static IGetPackagePath Create()
        {
            if (IsDummyMode)
            {
                return DummyGetPackagePath ?? (DummyGetPackagePath = new DummyGetPackagePath());
            }

            // Assigning GetPackagePath beforehand makes this return that instance instead of
            // creating a new one.
            return GetPackagePath ?? (GetPackagePath = new GetPackagePath());
        }
    }
}
