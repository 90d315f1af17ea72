/*
 * Backs a confirmation pop-up for one printer's driver and software choices. The constructor takes
 * a ModuleDriverSWListener, builds the target-printer caption, tags recommended modules in its
 * list and re-sorts that list. When the bound command runs, the checked state of all modules is
 * reduced to three flags on the listener, one each for print, scan and fax, and the pop-up is
 * closed with IsClickOK set. The listener is changed in place, so its flags, decorated names and
 * re-sorted list stay on that shared object after the dialog closes.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

using Install.Common;
using Install.Common.Log;
using Install.Model;
using Install.Properties;
using Install.ViewModel.Command;

namespace Install.ViewModel
{
    /// <summary>
    /// Defines the <see cref="ConfirmDriverSWViewModel" />.
    /// </summary>
    public class ConfirmDriverSWViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Defines the moduleDriverSW.
        /// </summary>
        private ModuleDriverSWListener moduleDriverSW;

        /// <summary>
        /// Defines the selectedItemModule.
        /// </summary>
        private ModuleConfig selectedItemModule;

        /// <summary>
        /// Define description.
        /// </summary>
        private string description;

        /// <summary>
        /// Define printer object.
        /// </summary>
        private string printerObject;

        /// <summary>
        /// Define is clllick OK.
        /// </summary>
        private bool isClickOK;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmDriverSWViewModel" /> class.
        /// </summary>
        /// <param name="selectedDriverSW">The selectedDriverSW<see cref="ModuleDriverSWListener"/>.</param>
        public ConfirmDriverSWViewModel(ModuleDriverSWListener selectedDriverSW)
        {
            Logger.WriteDebugging("START");
            // With a null listener construction stops here: ModuleDriverSW, PrinterObject and
            // UpdateDriverSWListCommand all stay null, so a button bound to the command has
            // nothing to run.
            if (selectedDriverSW == null)
            {
                Logger.WriteDebugging("Check value null");
                return;
            }

            this.ModuleDriverSW = selectedDriverSW;
            // IsClickOK becomes true only on the OK path in UpdateDriverSWList, so after the
            // dialog closes it tells OK apart from any other way of closing.
            this.IsClickOK = false;

            // GetPrinter reads ModuleDriverSW, so it has to follow the assignment above; the
            // command is created last, once the list is decorated and sorted.
            this.GetPrinter();
            this.DeclareCommand();
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Gets or sets the UpdateDriverSWListCommand.
        /// </summary>
        public ICommand UpdateDriverSWListCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ModuleDriverSW.
        /// </summary>
        public ModuleDriverSWListener ModuleDriverSW
        {
            get
            {
                return this.moduleDriverSW;
            }

            // This setter and the others below raise PropertyChanged on every assignment, even
            // when the value is the same.
            set
            {
                this.moduleDriverSW = value;
                this.OnPropertyChanged("ModuleDriverSW");
            }
        }

        /// <summary>
        /// Gets or sets the selectedItemModule.
        /// </summary>
        public ModuleConfig SelectedItemModule
        {
            get
            {
                return this.selectedItemModule;
            }

            set
            {
                this.selectedItemModule = value;
                this.OnPropertyChanged("SelectedItemModule");
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
                this.OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the printer object.
        /// </summary>
        public string PrinterObject
        {
            get
            {
                return this.printerObject;
            }

            set
            {
                this.printerObject = value;
                this.OnPropertyChanged("PrinterObject");
            }
        }

        /// <summary>
        /// Gets or sets the is clllick OK.
        /// </summary>
        public bool IsClickOK
        {
            get
            {
                return this.isClickOK;
            }

            set
            {
                this.isClickOK = value;
                this.OnPropertyChanged("IsClickOK");
            }
        }

        /// <summary>
        /// Declare command.
        /// </summary>
        private void DeclareCommand()
        {
            Logger.WriteDebugging("START");
            // The command can always execute; its argument is the view that is closed after the
            // flags are set.
            this.UpdateDriverSWListCommand = new RelayCommand<ICloseable>(s => { return true; }, s => this.UpdateDriverSWList(s));
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Update Driver/SW list.
        /// </summary>
        /// <param name="closeable">The closeable<see cref="ICloseable"/>.</param>
        private void UpdateDriverSWList(ICloseable closeable)
        {
            Logger.WriteDebugging("START");
            // Only reachable when the constructor returned early; nothing is changed in that case.
            if (this.ModuleDriverSW == null)
            {
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return;
            }

            Logger.WriteDebugging("moduleconfigList : {0}", this.ModuleDriverSW.ModuleConfigList.Count);
            // Flags are recomputed from the current IsChecked values at the moment OK is pressed,
            // so any checkbox changes made while the pop-up was open are included.
            this.SetFlagForModuleDriverSW();

            // With no closeable the flags are still updated, but IsClickOK stays false and nothing
            // is closed.
            if (closeable != null)
            {
                Logger.WriteDebugging("Close Confirm Driver/SW pop-up");
                this.IsClickOK = true;
                closeable.Close();
            }

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// The SetFlagForModuleDriverSW.
        /// </summary>
        private void SetFlagForModuleDriverSW()
        {
            Collection<ModuleConfig> moduleConfigPrint = new Collection<ModuleConfig>();
            Collection<ModuleConfig> moduleConfigScan = new Collection<ModuleConfig>();
            Collection<ModuleConfig> moduleConfigFax = new Collection<ModuleConfig>();

            Logger.WriteDebugging("moduleconfigList : {0}", this.ModuleDriverSW.ModuleConfigList.Count);
            // Each category flag is tested on its own, so a module whose Category holds both Print
            // and Scan goes into both lists, and one holding none of the three goes into no list.
            foreach (var moduleConfig in this.ModuleDriverSW.ModuleConfigList)
            {
                if (moduleConfig.Category.HasFlag(ModuleCategories.Print))
                {
                    moduleConfigPrint.Add(moduleConfig);
                }

                if (moduleConfig.Category.HasFlag(ModuleCategories.Scan))
                {
                    moduleConfigScan.Add(moduleConfig);
                }

                if (moduleConfig.Category.HasFlag(ModuleCategories.Fax))
                {
                    moduleConfigFax.Add(moduleConfig);
                }
            }

            this.SetFlagForModuleDriverSW(moduleConfigPrint, moduleConfigScan, moduleConfigFax);
        }

        /// <summary>
        /// The SetFlagForModuleDriverSW.
        /// </summary>
        /// <param name="moduleConfigPrint">The moduleConfigPrint<see cref="Collection{ModuleConfig}"/>.</param>
        /// <param name="moduleConfigScan">The moduleConfigScan<see cref="Collection{ModuleConfig}"/>.</param>
        /// <param name="moduleConfigFax">The moduleConfigFax<see cref="Collection{ModuleConfig}"/>.</param>
        private void SetFlagForModuleDriverSW(Collection<ModuleConfig> moduleConfigPrint, Collection<ModuleConfig> moduleConfigScan, Collection<ModuleConfig> moduleConfigFax)
        {
            this.SetFlagPrintForModuleDriverSW(moduleConfigPrint);
            this.SetFlagScanForModuleDriverSW(moduleConfigScan);
            this.SetFlagFaxForModuleDriverSW(moduleConfigFax);
        }

        /// <summary>
        /// The SetFlagPrintForModuleDriverSW.
        /// </summary>
        /// <param name="moduleConfigPrint">The moduleConfigPrint<see cref="Collection{ModuleConfig}"/>.</param>
        private void SetFlagPrintForModuleDriverSW(Collection<ModuleConfig> moduleConfigPrint)
        {
            Logger.WriteDebugging("START");
            // A null list returns without touching the flag, leaving whatever value it already
            // had.
            if (moduleConfigPrint == null)
            {
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return;
            }

            // Example: three print modules with only the second checked; the loop stops at the
            // second and sets IsTypeDriverPrint to true. With none checked, or an empty list, the
            // flag is set to false.
            bool isExistModuleConfigPrintChecked = false;
            foreach (var driverPrint in moduleConfigPrint)
            {
                if (driverPrint.IsChecked)
                {
                    isExistModuleConfigPrintChecked = true;
                    this.ModuleDriverSW.IsTypeDriverPrint = true;
                    break;
                }
            }

            if (!isExistModuleConfigPrintChecked)
            {
                this.ModuleDriverSW.IsTypeDriverPrint = false;
            }

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// The SetFlagScanForModuleDriverSW.
        /// </summary>
        /// <param name="moduleConfigScan">The moduleConfigScan<see cref="Collection{ModuleConfig}"/>.</param>
        private void SetFlagScanForModuleDriverSW(Collection<ModuleConfig> moduleConfigScan)
        {
            Logger.WriteDebugging("START");
            if (moduleConfigScan == null)
            {
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return;
            }

            // Same any-checked rule as for print: true on the first checked scan module, false
            // when none is checked or the list is empty.
            bool isExistModuleConfigScanChecked = false;
            foreach (var driverScan in moduleConfigScan)
            {
                if (driverScan.IsChecked)
                {
                    isExistModuleConfigScanChecked = true;
                    this.ModuleDriverSW.IsTypeDriverScan = true;
                    break;
                }
            }

            if (!isExistModuleConfigScanChecked)
            {
                this.ModuleDriverSW.IsTypeDriverScan = false;
            }

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// The SetFlagFaxForModuleDriverSW.
        /// </summary>
        /// <param name="moduleConfigFax">The moduleConfigFax<see cref="Collection{ModuleConfig}"/>.</param>
        private void SetFlagFaxForModuleDriverSW(Collection<ModuleConfig> moduleConfigFax)
        {
            Logger.WriteDebugging("START");
            if (moduleConfigFax == null)
            {
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return;
            }

            // Same any-checked rule for fax modules, writing IsTypeDriverFax.
            bool isExistModuleConfigFaxChecked = false;
            foreach (var driverFax in moduleConfigFax)
            {
                if (driverFax.IsChecked)
                {
                    isExistModuleConfigFaxChecked = true;
                    this.ModuleDriverSW.IsTypeDriverFax = true;
                    break;
                }
            }

            if (!isExistModuleConfigFaxChecked)
            {
                this.ModuleDriverSW.IsTypeDriverFax = false;
            }

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// The GetModuleDisplayOnListBox.
        /// </summary>
        private void GetModuleDisplayOnListBox()
        {
            foreach (var itemModuleConfig in this.ModuleDriverSW.ModuleConfigList)
            {
                // Null entries are skipped, and the Contains test keeps the suffix from being
                // added twice if this runs again; a recommended "Driver A" becomes "Driver A" plus
                // a space and the resource text.
                if (itemModuleConfig != null && itemModuleConfig.IsRecommanded && !itemModuleConfig.ModuleName.Contains(Resources.POPUP_ADD_SW_RECOMMANDED))
                {
                    itemModuleConfig.ModuleName = itemModuleConfig.ModuleName + " " + Resources.POPUP_ADD_SW_RECOMMANDED;
                }
            }
        }

        /// <summary>
        /// Define get printer.
        /// </summary>
        private void GetPrinter()
        {
            // Caption is the resource prefix, the printer name, then the connection type in
            // parentheses with a space before them.
            this.PrinterObject = Resources.POPUP_ADD_SW_TARGET_PRINTER + this.ModuleDriverSW.PrinterName + " (" + this.ModuleDriverSW.ConnectionTypeStr + ")";
            if (CultureService.SettingFlowDirection() == FlowDirection.RightToLeft)
            {
                // For right-to-left layouts the caption is rebuilt with a hyphen joining name and
                // connection type, without spaces or parentheses.
                this.PrinterObject = Resources.POPUP_ADD_SW_TARGET_PRINTER + this.ModuleDriverSW.PrinterName + "-" + this.ModuleDriverSW.ConnectionTypeStr;
            }

            Logger.WriteDebugging("PrinterObject : {0}", this.PrinterObject);
            Logger.WriteDebugging("moduleconfigList : {0}", this.ModuleDriverSW.ModuleConfigList.Count);
            this.GetModuleDisplayOnListBox();
            // Names are decorated before sorting, and the sorted collection replaces the
            // listener's list, so anyone holding the old collection reference does not see the new
            // order.
            this.ModuleDriverSW.ModuleConfigList = Sort.SortModuleConfig(this.ModuleDriverSW.ModuleConfigList);
        }
    }
}
