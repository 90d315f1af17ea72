using System.Collections.ObjectModel;
using System.Linq;
using Install.Common;

namespace Install.Model
{
    /// <summary>
    /// One selected printer with the modules offered for it and the functions (print, fax,
    /// scan) the user chose and may choose.
    /// </summary>
    public class ModuleDriverSWListener : PropertyChangedBase
    {
        private bool isTypeDriverPrint;
        private bool isTypeDriverFax;
        private bool isTypeDriverScan;
        private bool isPrintVisible;
        private bool isFaxVisible;
        private bool isScanVisible;
        private Collection<ModuleConfig> moduleConfigList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDriverSWListener" /> class. The
        /// modules are this printer's own copies: they take its connection.
        /// </summary>
        /// <param name="printerName">Printer name</param>
        /// <param name="connectionType">Printer connection type</param>
        /// <param name="connectionTypeStr">Printer connection (IP address or "USB")</param>
        /// <param name="moduleConfigList">Modules offered for the printer</param>
        public ModuleDriverSWListener(string printerName, ConnectionType connectionType, string connectionTypeStr, Collection<ModuleConfig> moduleConfigList)
        {
            this.PrinterName = printerName;
            this.ConnectionType = connectionType;
            this.ConnectionTypeStr = connectionTypeStr;
            this.ModuleConfigList = moduleConfigList;
            foreach (var module in moduleConfigList)
            {
                module.ConnectType = connectionType;
                module.ConnectionStr = connectionTypeStr;
            }
        }

        /// <summary>
        /// Gets or sets the printer name
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// Gets or sets the printer connection type
        /// </summary>
        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the printer connection (IP address or "USB")
        /// </summary>
        public string ConnectionTypeStr { get; set; }

        /// <summary>
        /// Gets or sets the modules offered for the printer
        /// </summary>
        public Collection<ModuleConfig> ModuleConfigList
        {
            get { return this.moduleConfigList; }
            set { this.SetProperty(ref this.moduleConfigList, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the print function is chosen
        /// </summary>
        public bool IsTypeDriverPrint
        {
            get { return this.isTypeDriverPrint; }
            set { this.SetProperty(ref this.isTypeDriverPrint, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the fax function is chosen
        /// </summary>
        public bool IsTypeDriverFax
        {
            get { return this.isTypeDriverFax; }
            set { this.SetProperty(ref this.isTypeDriverFax, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scan function is chosen
        /// </summary>
        public bool IsTypeDriverScan
        {
            get { return this.isTypeDriverScan; }
            set { this.SetProperty(ref this.isTypeDriverScan, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the model has a print function to choose
        /// </summary>
        public bool IsPrintVisible
        {
            get { return this.isPrintVisible; }
            set { this.SetProperty(ref this.isPrintVisible, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the model has a fax function to choose
        /// </summary>
        public bool IsFaxVisible
        {
            get { return this.isFaxVisible; }
            set { this.SetProperty(ref this.isFaxVisible, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the model has a scan function to choose
        /// </summary>
        public bool IsScanVisible
        {
            get { return this.isScanVisible; }
            set { this.SetProperty(ref this.isScanVisible, value); }
        }

        /// <summary>
        /// Copy whose modules are copies too, so that changes to it (the driver and software
        /// dialog) reach this one only when copied back.
        /// </summary>
        /// <returns>The copy</returns>
        public ModuleDriverSWListener Clone()
        {
            var modules = new Collection<ModuleConfig>(this.ModuleConfigList.Select(x => x.Clone()).ToList());
            return new ModuleDriverSWListener(this.PrinterName, this.ConnectionType, this.ConnectionTypeStr, modules)
            {
                IsTypeDriverPrint = this.IsTypeDriverPrint,
                IsTypeDriverFax = this.IsTypeDriverFax,
                IsTypeDriverScan = this.IsTypeDriverScan,
                IsPrintVisible = this.IsPrintVisible,
                IsFaxVisible = this.IsFaxVisible,
                IsScanVisible = this.IsScanVisible
            };
        }
    }
}
