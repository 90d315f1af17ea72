namespace Install.Model.ModuleManager
{
    using Common.Log;
    using DeviceManager;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Builds the installer's command line for one module: its install option, or its update
    /// option when its driver is already installed for the same printer, with the printer's port
    /// and the chosen duplex setting put in.
    /// </summary>
    public class CommandGenerator
    {
        /// <summary>
        /// Placeholder of the install option for the printer's port (its IP address, or the USB port).
        /// </summary>
        private const string PortParam = "%PORT%";

        /// <summary>
        /// Placeholder of the install option for the duplex setting (1 none, 2 long edge, 3 short edge).
        /// </summary>
        private const string DuplexParam = "%DUPLEX%";

        /// <summary>
        /// The module to install
        /// </summary>
        private ModuleConfig software;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandGenerator" /> class
        /// </summary>
        /// <param name="software">The module to install</param>
        public CommandGenerator(ModuleConfig software)
        {
            this.software = software;
            this.InstallerPath = software.Installinfo.InstallerPath;
        }

        /// <summary>
        /// Gets or sets the installer to run; the extractor makes it a full path.
        /// </summary>
        public string InstallerPath { get; set; }

        /// <summary>
        /// Gets the installer's arguments
        /// </summary>
        public string Command { get; private set; }

        /// <summary>
        /// Gets or sets the error code of a failed extraction, e.g. "APP-H80070002"
        /// </summary>
        public string HresultException { get; set; }

        /// <summary>
        /// Gets the downloaded package
        /// </summary>
        internal string PackagePath
        {
            get { return this.software.DownloadLocalPath; }
        }

        /// <summary>
        /// Prepares Command from the module's option for the printer's port.
        /// </summary>
        /// <param name="listLocalPrinter">printers installed on this PC (driver name and IP address)</param>
        public void PrepareCommandInstallOption(List<LocalPrinter> listLocalPrinter)
        {
            Logger.WriteDebugging("START");
            string port = this.software.ConnectionStr ?? string.Empty;
            string option = this.software.Installinfo.Command;

            // A driver already installed for this port is updated, not installed a second time.
            if (listLocalPrinter != null
                && !string.IsNullOrEmpty(this.software.Installinfo.UpdateOption)
                && listLocalPrinter.Any(x => string.Equals(x.LocalDriverName, this.software.DriverName, StringComparison.OrdinalIgnoreCase)
                                          && string.Equals(x.LocalIPAddress, port, StringComparison.OrdinalIgnoreCase)))
            {
                option = this.software.Installinfo.UpdateOption;
            }

            this.Command = (option ?? string.Empty)
                .Replace(PortParam, port)
                .Replace(DuplexParam, this.software.Duplex.ToString(CultureInfo.InvariantCulture));
            Logger.WriteDebugging("Command : {0}", this.Command);
            Logger.WriteDebugging("END");
        }
    }
}
