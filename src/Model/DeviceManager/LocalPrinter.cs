namespace Install.Model.DeviceManager
{
    /// <summary>
    /// Pairs a local driver name with the IP address it is bound to, both kept as plain strings.
    /// </summary>
    public class LocalPrinter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalPrinter" /> class
        /// </summary>
        /// <param name="localDriverName">A local printer driver name</param>
        /// <param name="localIPAddress">A local printer IP Address</param>
        public LocalPrinter(string localDriverName, string localIPAddress)
        {
            this.LocalDriverName = localDriverName;
            this.LocalIPAddress = localIPAddress;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalPrinter" /> class
        /// </summary>        
        public LocalPrinter()
        {
        }

        /// <summary>
        /// Gets or sets the local printer driver name
        /// </summary>
        public string LocalDriverName { get; set; }

        /// <summary>
        /// Gets or sets the local IP Address
        /// </summary>
        public string LocalIPAddress { get; set; }
    }
}
