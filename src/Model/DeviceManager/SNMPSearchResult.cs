namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;
    using System;
    using System.Net;

    /// <summary>
    /// A printer found by the SNMP search
    /// </summary>
    public class SNMPSearchResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SNMPSearchResult" /> class
        /// </summary>
        /// <param name="sysLocation">A system location string</param>
        /// <param name="sysOID">A system ObjectId OID string</param>
        /// <param name="ipAddress">A IP Address</param>
        /// <param name="macAddress">A MAC Address</param>
        /// <param name="ipType">A IP Type</param>
        public SNMPSearchResult(string sysLocation, string sysOID, string ipAddress, string macAddress, IPType ipType)
        {
            // The argument order differs from the field order here. It puts macAddress fourth, so
            // swapped string arguments would not be caught by the compiler.
            this.SysLocation = sysLocation;
            this.SysOID = sysOID;
            this.IPAddress = ipAddress;
            this.IPType = ipType;
            this.MACAddress = macAddress;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SNMPSearchResult" /> class
        /// </summary>
        public SNMPSearchResult()
        {
        }

        /// <summary>
        /// Gets or sets the location of a system found
        /// </summary>
        public string SysLocation { get; set; }

        /// <summary>
        /// Gets or sets the system ObjectID OID of a system found
        /// </summary>
        public string SysOID { get; set; }

        /// <summary>
        /// Gets or sets the IP Address of a system found
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the IP Type of a system found
        /// </summary>
        public IPType IPType { get; set; }

        /// <summary>
        /// Gets or sets the MAC Address of a system found
        /// </summary>
        public string MACAddress { get; set; }
    }
}
