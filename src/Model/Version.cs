namespace Install.Model
{
    /// <summary>
    /// Version of the content server interface (IFInfo.xml): Major decides whether this setup
    /// supports the server.
    /// </summary>
    public class Version
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Version" /> class (0.0).
        /// </summary>
        public Version()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Version" /> class.
        /// </summary>
        /// <param name="major">Major version</param>
        /// <param name="minor">Minor version</param>
        public Version(int major, int minor)
        {
            this.Major = major;
            this.Minor = minor;
        }

        /// <summary>
        /// Gets or sets the major version
        /// </summary>
        public int Major { get; set; }

        /// <summary>
        /// Gets or sets the minor version
        /// </summary>
        public int Minor { get; set; }
    }
}
