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
                var newDummyGetPackagePath = DummyGetPackagePath ?? new DummyGetPackagePath();
                DummyGetPackagePath = newDummyGetPackagePath;
                return newDummyGetPackagePath;
            }

            var newGetPackagePath = GetPackagePath ?? new GetPackagePath();
            GetPackagePath = newGetPackagePath;
            return newGetPackagePath;
        }
    }
}
