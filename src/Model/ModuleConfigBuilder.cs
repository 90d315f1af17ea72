namespace Install.Model
{
    /// <summary>
    /// The values one <see cref="ModuleConfig"/> is built from (see <see cref="ModuleConfig(ModuleConfigBuilder)"/>).
    /// </summary>
    public class ModuleConfigBuilder
    {
        /// <summary>
        /// Gets or sets the module name (ModuleConfig.ModuleName)
        /// </summary>
        public string StrModuleName { get; set; }

        /// <summary>
        /// Gets or sets the driver name (ModuleConfig.DriverName)
        /// </summary>
        public string StrDriverName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the module is recommended (ModuleConfig.IsRecommanded)
        /// </summary>
        public bool IsRem { get; set; }

        /// <summary>
        /// Gets or sets the functions the module serves
        /// </summary>
        public ModuleCategories Category { get; set; }

        /// <summary>
        /// Gets or sets the description (ModuleConfig.Description)
        /// </summary>
        public string StrDes { get; set; }

        /// <summary>
        /// Gets or sets the install data (ModuleConfig.Installinfo)
        /// </summary>
        public InstallInfo Info { get; set; }

        /// <summary>
        /// Gets or sets the install state (ModuleConfig.InstallStatus)
        /// </summary>
        public InstallStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the printer name (ModuleConfig.PrinterName)
        /// </summary>
        public string StrPrinterName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the module is chosen
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
