using Install.Common;

namespace Install.Model
{
    /// <summary>
    /// One module (driver or software) offered for one printer, with its install data and the
    /// state the install screens show.
    /// </summary>
    public class ModuleConfig : PropertyChangedBase
    {
        private string moduleName;
        private string status = string.Empty;
        private volatile InstallStatus installStatus;
        private bool isChecked;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleConfig" /> class from a builder.
        /// </summary>
        /// <param name="builder">Module data</param>
        public ModuleConfig(ModuleConfigBuilder builder)
        {
            this.ModuleName = builder.StrModuleName;
            this.DriverName = builder.StrDriverName;
            this.IsRecommanded = builder.IsRem;
            this.Category = builder.Category;
            this.Description = builder.StrDes;
            this.Installinfo = builder.Info;
            this.InstallStatus = builder.Status;
            this.PrinterName = builder.StrPrinterName;
            this.IsChecked = builder.IsChecked;
            this.SetTypeDriverNameForModule();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleConfig" /> class from the content
        /// server's module data.
        /// </summary>
        /// <param name="moduleName">Display name</param>
        /// <param name="driverName">Driver name (empty for software)</param>
        /// <param name="isRecommanded">Recommended module</param>
        /// <param name="category">Functions it serves</param>
        /// <param name="description">Description</param>
        /// <param name="installinfo">Install data</param>
        /// <param name="type">"Software" or <see cref="Constants.ModuleConfigDriver"/></param>
        public ModuleConfig(string moduleName, string driverName, bool isRecommanded, ModuleCategories category, string description, InstallInfo installinfo, string type)
        {
            this.ModuleName = moduleName;
            this.DriverName = driverName;
            this.IsRecommanded = isRecommanded;
            this.Category = category;
            this.Description = description;
            this.Installinfo = installinfo;
            this.Type = type;
        }

        /// <summary>
        /// Gets or sets the module name shown to the user
        /// </summary>
        public string ModuleName
        {
            get { return this.moduleName; }
            set { this.SetProperty(ref this.moduleName, value); }
        }

        /// <summary>
        /// Gets or sets the driver name (what Windows calls the installed driver)
        /// </summary>
        public string DriverName { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the name of the printer the module is for
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// Gets or sets the destination of the printer model (NB, NBAP, OB, OBAP)
        /// </summary>
        public string Destination { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the type: "Software" or <see cref="Constants.ModuleConfigDriver"/>
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the status text shown on the install screen
        /// </summary>
        public string Status
        {
            get { return this.status; }
            set { this.SetProperty(ref this.status, value); }
        }

        /// <summary>
        /// Gets or sets the install state. The field is volatile: InstallManager's install side
        /// waits in a loop for the state the download side sets.
        /// </summary>
        public InstallStatus InstallStatus
        {
            get { return this.installStatus; }
            set
            {
                if (this.installStatus != value)
                {
                    this.installStatus = value;
                    this.OnPropertyChanged("InstallStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets the install data
        /// </summary>
        public InstallInfo Installinfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user chose the module
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set { this.SetProperty(ref this.isChecked, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the module is recommended
        /// </summary>
        public bool IsRecommanded { get; set; }

        /// <summary>
        /// Gets or sets the functions the module serves
        /// </summary>
        public ModuleCategories Category { get; set; }

        /// <summary>
        /// Gets or sets the printer's connection (IP address or "USB"), i.e. the port the driver
        /// is installed for
        /// </summary>
        public string ConnectionStr { get; set; }

        /// <summary>
        /// Gets or sets the printer's connection type
        /// </summary>
        public ConnectionType ConnectType { get; set; }

        /// <summary>
        /// Gets or sets the local path of the downloaded package
        /// </summary>
        public string DownloadLocalPath { get; set; }

        /// <summary>
        /// Gets or sets the error code of a failed install
        /// </summary>
        public string HresultException { get; set; }

        /// <summary>
        /// Gets or sets the position in the install list
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the duplex setting (1 none, 2 long edge, 3 short edge)
        /// </summary>
        public int Duplex { get; set; }

        /// <summary>
        /// A module that names a driver is a driver (<see cref="Constants.ModuleConfigDriver"/>),
        /// any other is "Software"; the type the content gives is kept.
        /// </summary>
        public void SetTypeDriverNameForModule()
        {
            if (string.IsNullOrEmpty(this.Type))
            {
                this.Type = string.IsNullOrEmpty(this.DriverName) ? "Software" : Constants.ModuleConfigDriver;
            }
        }

        /// <summary>
        /// Copy of the module with its own state; the install data is shared.
        /// </summary>
        /// <returns>The copy</returns>
        public ModuleConfig Clone()
        {
            return new ModuleConfig(this.ModuleName, this.DriverName, this.IsRecommanded, this.Category, this.Description, this.Installinfo, this.Type)
            {
                PrinterName = this.PrinterName,
                Destination = this.Destination,
                Status = this.Status,
                InstallStatus = this.InstallStatus,
                IsChecked = this.IsChecked,
                ConnectionStr = this.ConnectionStr,
                ConnectType = this.ConnectType,
                DownloadLocalPath = this.DownloadLocalPath,
                HresultException = this.HresultException,
                Index = this.Index,
                Duplex = this.Duplex
            };
        }

        /// <summary>
        /// Two configs are the same module when name, driver, type, printer and destination agree,
        /// whatever their install state.
        /// </summary>
        /// <param name="obj">Other config</param>
        /// <returns>True when the same module</returns>
        public override bool Equals(object obj)
        {
            var other = obj as ModuleConfig;
            return other != null
                && this.ModuleName == other.ModuleName
                && this.DriverName == other.DriverName
                && this.Type == other.Type
                && this.PrinterName == other.PrinterName
                && this.Destination == other.Destination;
        }

        /// <summary>
        /// Hash of the fields <see cref="Equals(object)"/> compares.
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return (this.ModuleName, this.DriverName, this.Type, this.PrinterName, this.Destination).GetHashCode();
        }
    }
}
