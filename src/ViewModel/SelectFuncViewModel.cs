using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Install.Common;
using Install.Common.Log;
using Install.Model;
using Install.Model.DeviceManager;
using Install.Properties;
using Install.View;
using Install.ViewModel.Command;

namespace Install.ViewModel
{
    /// <summary>
    /// This view model is used to show the information about printer
    /// </summary>
    public class SelectFuncViewModel : PropertyChangedBase
    {
        #region Init data

        private bool isCanSettingPrintingDuplex;
        private Dictionary<string, int> settingDuplex;
        private int selectedDuplex;

        /// <summary>
        /// Gets or sets a value indicating whether is change check box or not
        /// </summary>
        public bool IsChangeCheckBox { get; set; }

        /// <summary>
        /// Open confirm driver
        /// </summary>
        public bool IsOpenConfirmDriver { get; set; }

        private Collection<ModuleDriverSWListener> driverCollection = new Collection<ModuleDriverSWListener>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectFuncViewModel" /> class.
        /// </summary>
        public SelectFuncViewModel(Collection<ModuleDriverSWListener> moduleDrivers)
        {
            // Initialize data
            var modelList = PrinterGeneratorFactory.Create().ModelList;
            // Category flags are applied only when both the model list and the modules exist.
            // Otherwise every module keeps the visibility and selection flags it arrived with.
            if (modelList != null && moduleDrivers != null)
            {
                ConfirmCategoryInModules(ref moduleDrivers, modelList);
            }

            // This is null when moduleDrivers is null or empty. Members that read DriverCollection
            // may therefore see null.
            this.DriverCollection = this.SortToModuleDriver(moduleDrivers);
           
            SetDataToDuplex();

            this.DeclareCommand();
        }

        // Confirm Category in modules
        private void ConfirmCategoryInModules(ref Collection<ModuleDriverSWListener> moduleDrivers, Collection<DeviceModelInfo> modelList)
        {
            foreach (var module in moduleDrivers)
            {
                // Modules with no printer name are skipped and keep their current flags.
                if (!string.IsNullOrEmpty(module.PrinterName))
                {
                    // Matching is case-insensitive and takes the first model whose name matches.
                    // Models with an empty Model name never match.
                    var model = modelList.FirstOrDefault(x => !string.IsNullOrEmpty(x.Model) && x.Model.Equals(module.PrinterName, StringComparison.OrdinalIgnoreCase));
                    DefineCategoryInModules(module, model);
                }
            }
        }

        // Define category in modules
        private void DefineCategoryInModules(ModuleDriverSWListener module, DeviceModelInfo model)
        {
            // For a known model, each category is shown and pre-checked exactly when the model's
            // Category flags include it.
            if (model != null)
            {
                module.IsPrintVisible = this.ConfirmCategoryToModules(model, ModuleCategories.Print);
                module.IsTypeDriverPrint = this.ConfirmCategoryToModules(model, ModuleCategories.Print);

                module.IsFaxVisible = this.ConfirmCategoryToModules(model, ModuleCategories.Fax);
                module.IsTypeDriverFax = this.ConfirmCategoryToModules(model, ModuleCategories.Fax);

                module.IsScanVisible = this.ConfirmCategoryToModules(model, ModuleCategories.Scan);
                module.IsTypeDriverScan = this.ConfirmCategoryToModules(model, ModuleCategories.Scan);
            }
            else
            {
                // For an unknown model, all three categories are shown, and the IsTypeDriver flags
                // are left as they were.
                module.IsPrintVisible = true;
                module.IsFaxVisible = true;
                module.IsScanVisible = true;
            }
        }

        // Confirm category to modules
        private bool ConfirmCategoryToModules(DeviceModelInfo model, ModuleCategories categories)
        {
            // This tests whether any bit is shared. For example, a model whose Category is Print |
            // Scan gives true for Print and Scan and false for Fax.
            if ((model.Category & categories) == 0)
            {
                return false;
            }

            return true;
        }

        // Sort Modules to modules driver
        private Collection<ModuleDriverSWListener> SortToModuleDriver(Collection<ModuleDriverSWListener> modules)
        {
            Collection<ModuleDriverSWListener> moduleDrivers = new Collection<ModuleDriverSWListener>();
            // Null or empty input yields null rather than an empty collection.
            if (modules != null && modules.Count > 0)
            {
                // The final order is by printer name, then by ConnectionTypeStr within each name.
                // For example, (B, y), (A, z), (A, x) becomes A/x, A/z, B/y.
                var modulesSortName = modules.OrderBy(module => module.PrinterName).ToList();
                GroupModuleByPrinterName(modulesSortName, ref moduleDrivers);
            }
            else
            {
                moduleDrivers = null;
            }

            return moduleDrivers;
        }

        // Group modul by printer name
        private void GroupModuleByPrinterName(List<ModuleDriverSWListener> modules, ref Collection<ModuleDriverSWListener> moduleDrivers)
        {
            if (modules != null && modules.Count > 0)
            {
                // GroupBy keeps groups in the order their first element appears, so the name order
                // from the previous sort carries through.
                var results = modules.GroupBy(u => u.PrinterName).Select(grp => grp.ToList()).ToList();

                this.SortModuleByIP(results, ref moduleDrivers);
            }
            else
            {
                moduleDrivers = null;
            }
        }

        // Sort module by Ip
        private void SortModuleByIP(List<List<ModuleDriverSWListener>> modules, ref Collection<ModuleDriverSWListener> moduleDrivers)
        {
            // moduleDrivers must be non-null here. Each group is ordered by ConnectionTypeStr and
            // appended after the previous group.
            foreach (var items in modules)
            {
                var modulesSortConnect = items.OrderBy(module => module.ConnectionTypeStr).ToList();
                if (modulesSortConnect != null && modulesSortConnect.Count > 0)
                {
                    foreach (var item in modulesSortConnect)
                    {
                        moduleDrivers.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is can setting printer duplex or not
        /// </summary>
        public bool IsCanSettingPrintingDuplex
        {
            get { return this.isCanSettingPrintingDuplex; }
            set { this.isCanSettingPrintingDuplex = value; OnPropertyChanged("IsCanSettingPrintingDuplex"); }
        }

        /// <summary>
        /// Gets or sets the setting duplex
        /// </summary>
        public Dictionary<string, int> SettingDuplex
        {
            get { return this.settingDuplex; }
            set
            {
                this.settingDuplex = value;
                OnPropertyChanged("SettingDuplex");
            }
        }

        /// <summary>
        /// Gets or sets the selected duplex
        /// </summary>
        public int SelectedDuplex
        {
            get { return this.selectedDuplex; }
            set
            {
                this.selectedDuplex = value;
                OnPropertyChanged("SelectedDuplex");
            }
        }

        /// <summary>
        /// Gets or sets the driver collection.
        /// </summary>
        public Collection<ModuleDriverSWListener> DriverCollection
        {
            get { return this.driverCollection; }
            set { this.driverCollection = value; OnPropertyChanged("DriverCollection"); }
        }

        private ModuleDriverSWListener selectedDriverSW;

        /// <summary>
        /// Gets or sets the selected driver SW.
        /// </summary>
        public ModuleDriverSWListener SelectedDriverSW
        {
            get { return this.selectedDriverSW; }
            set { this.selectedDriverSW = value; OnPropertyChanged("SelectedDriverSW"); }
        }

        /// <summary>
        /// Gets or sets the command Confirm SW List Title.
        /// </summary>
        public ICommand ConfirmSWListTitleCommand { get; set; }

        // Can select title Function true when checked at least one title
        public bool IsSelectedDriverSW()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // A null collection counts as nothing selected.
            if (this.DriverCollection == null)
            {
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("Check value : {0}", false);
                return false;
            }

            // This returns true at the first entry with any of the print, scan or fax driver types
            // checked.
            foreach (var item in this.DriverCollection)
            {
                if (item.IsTypeDriverPrint || item.IsTypeDriverScan || item.IsTypeDriverFax)
                {
                    return true;
                }
            }
            Logger.WriteDebugging("Check value : {0}", false);
            Logger.WriteDebugging(LogMessageConstants.END);
            return false;
        }

        /// <summary>
        /// Format Printer Name to Connection type
        /// </summary>
        /// <param name="listUncheckPrinter"> List printer cannot check</param>
        /// <param name="isDriverSelect">Is driver selected</param>
        public void FormatPrinterName(ref List<string> listUncheckPrinter, bool isDriverSelect)
        {
            // The list is filled only when it and the collection are non-null and isDriverSelect is
            // false. Each module with no driver type checked adds one label.
            if (listUncheckPrinter != null && !isDriverSelect && this.DriverCollection != null)
            {
                foreach (var module in this.DriverCollection)
                {
                    if (!module.IsTypeDriverPrint && !module.IsTypeDriverFax && !module.IsTypeDriverScan)
                    {
                        // In right-to-left layouts the label is "name-connection". Otherwise it is
                        // "name (connection)", so name X over connection Y gives "X (Y)".
                        if (CultureService.SettingFlowDirection() == FlowDirection.RightToLeft)
                        {
                            listUncheckPrinter.Add(module.PrinterName + "-" + module.ConnectionTypeStr);
                        }
                        else
                        {
                            listUncheckPrinter.Add(module.PrinterName + " (" + module.ConnectionTypeStr + ")");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Whether Or Nor Confirm Title Driver was selected
        /// </summary>
        /// <param name="listUncheckPrinter"> List printer cannot check</param>
        /// <returns>True whether driver selected, false otherwise </returns>
        public bool IsDriverSelectFunc(List<string> listUncheckPrinter)
        {
            Logger.WriteDebugging(LogMessageConstants.START);

            // listUncheckPrinter must not be null, because Any throws on null. If the list already
            // holds entries, it is not filled, and the result is false.
            bool isDriverSelect = listUncheckPrinter.Any();

            this.FormatPrinterName(ref listUncheckPrinter, isDriverSelect);

            // The result is true only when no module without a checked driver type was added.
            isDriverSelect = !listUncheckPrinter.Any();

            Logger.WriteDebugging("Check value : {0}", isDriverSelect);
            Logger.WriteDebugging(LogMessageConstants.END);

            return isDriverSelect;
        }

        /// <summary>
        /// Set item to print setting duplex
        /// </summary>
        public void SetDataToDuplex()
        {
            // Keys are the localized display texts and the values 1 to 3 are the codes stored into
            // ModuleConfig.Duplex. Two identical localized texts would make the initializer throw
            // ArgumentException.
            SettingDuplex = new Dictionary<string, int>
                    {
                        { Resources.UI_SELECT_FUNC_PRINTSETTING_DUPLEX_NONE, 1 },
                        { Resources.UI_SELECT_FUNC_PRINTSETTING_DUPLEX_LONGEDGE, 2 },
                        { Resources.UI_SELECT_FUNC_PRINTSETTING_DUPLEX_SHORTEDGE, 3 }
                    };
        }

        /// <summary>
        /// Check module for supporting duplex
        /// </summary>
        /// <param name="duplex">Duplex value</param>
        public void CheckModuleForSupportDuplex(int duplex)
        {
            // The flag is reset first, so it ends up true only if at least one checked module that
            // can specify duplex is found below.
            IsCanSettingPrintingDuplex = false;
            foreach (var driver in DriverCollection)
            {
                foreach (var module in driver.ModuleConfigList)
                {
                    this.SetDuplexToModule(module, duplex);
                }
            }
        }

        /// <summary>
        /// Set duplex to module
        /// </summary>
        /// <param name="module">Module</param>
        /// <param name="duplex">Duplex value</param>
        private void SetDuplexToModule(ModuleConfig module, int duplex)
        {
            // IsChecked is tested before Installinfo is read. Unchecked modules and modules that
            // cannot specify duplex keep their previous Duplex value.
            if (module != null 
                && module.IsChecked 
                && module.Installinfo.CanSpecifyDuplex)
            {
                IsCanSettingPrintingDuplex = true;
                module.Duplex = duplex;
            }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Declare the command
        /// </summary>
        private void DeclareCommand()
        {
            // The button is enabled only while a row is selected. The string parameter is ignored.
            ConfirmSWListTitleCommand = new RelayCommand<string>(s => this.CanClickButton(), s => this.ConfirmDriverSW());    
        }

        /// <summary>
        /// Confirm driver SW
        /// </summary>
        private void ConfirmDriverSW()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            IsOpenConfirmDriver = true;
            // The dialog edits driverSW. Values reach the collection entry only through
            // SetCurrentDriver after OK.
            var driverSW = this.SelectedDriverSW.Clone();
            // Categories hidden for this model are cleared, so they never reach the dialog as
            // selected.
            this.SetTypeDriver(ref driverSW);
            ConfirmDriverSWView confirmDriverView = new ConfirmDriverSWView(driverSW, "DRIVER_ADD");
            SwitchPages.ShowWindowDialog(confirmDriverView);

            // Cancelling leaves the collection entry untouched.
            if (confirmDriverView.ViewModel.IsClickOK)
            {
                this.SetTypeDriver(ref driverSW);
                this.SetCurrentDriver(confirmDriverView.ViewModel.ModuleDriverSW);               
            }

            // Duplex support is recomputed after every dialog, whether the user confirmed or
            // cancelled.
            this.CheckModuleForSupportDuplex(this.SelectedDuplex);
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        /// <summary>
        /// Set type driver
        /// </summary>
        /// <param name="selectedDriver">Selected drier</param>
        private void SetTypeDriver(ref ModuleDriverSWListener selectedDriver)
        {
            if (!selectedDriver.IsPrintVisible)
            {
                selectedDriver.IsTypeDriverPrint = false;
            }
            if (!selectedDriver.IsFaxVisible)
            {
                selectedDriver.IsTypeDriverFax = false;
            }
            if (!selectedDriver.IsScanVisible)
            {
                selectedDriver.IsTypeDriverScan = false;
            }
        }

        /// <summary>
        /// Set current drier
        /// </summary>
        /// <param name="selectedDriver">Selected drier</param>
        private void SetCurrentDriver(ModuleDriverSWListener selectedDriver)
        {
            // SelectedDriverSW must be an element of DriverCollection. IndexOf returns -1
            // otherwise, and the indexer then throws ArgumentOutOfRangeException.
            var currentDriver = this.DriverCollection[this.DriverCollection.IndexOf(this.SelectedDriverSW)];
            currentDriver.IsTypeDriverFax = selectedDriver.IsTypeDriverFax;
            currentDriver.IsTypeDriverPrint = selectedDriver.IsTypeDriverPrint;
            currentDriver.IsTypeDriverScan = selectedDriver.IsTypeDriverScan;
            // The module list is replaced with the dialog's list, not merged into the existing
            // one.
            currentDriver.ModuleConfigList = selectedDriver.ModuleConfigList;
        }

        /// <summary>
        /// Can cilck button
        /// </summary>
        /// <returns>True if have selected by user, false otherwise</returns>
        private bool CanClickButton()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            if (this.SelectedDriverSW == null)
            {
                Logger.WriteDebugging("Check value : {0}", false);
                return false;
            }
            Logger.WriteDebugging("Check value : {0}", true);
            Logger.WriteDebugging(LogMessageConstants.END);
            return true;
        }
        #endregion
    }
}
