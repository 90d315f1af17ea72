namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// Version of the content server interface: IFInfo.xml on the server,
    /// NetInstServerIF.xml in the dummy data.
    /// </summary>
    public class NetInstServerIF
    {
        /// <summary>
        /// Major version; this setup runs only against Settings.SupportedMajorVersion.
        /// </summary>
        public int Major { get; set; }

        /// <summary>
        /// Minor version.
        /// </summary>
        public int Minor { get; set; }
    }
}
