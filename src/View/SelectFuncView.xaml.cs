/*
 * Lets the user choose which modules to install for each driver, on a page built from the
 * module-driver collection it is given. The Init handlers mark a driver's recommended modules of
 * the matching category when the driver's print, fax or scan type flag is set. The Unchecked
 * handlers clear modules that no remaining type of that driver still needs when the flag is off.
 * Every check, uncheck and selection handler ends by asking the view model to re-evaluate duplex
 * support for the current SelectedDuplex, so that state follows each change.
 */
using Install.Common;
using Install.Common.Log;
using Install.Model;
using Install.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Install.View
{
    public partial class SelectFuncView : BasePage
    {
        public SelectFuncView(Collection<ModuleDriverSWListener> moduleDriverSWListener, string pageName)
        {
            InitializeComponent();

            // The view model is built from the collection passed in and becomes the data context
            // for the page's bindings.
            this.ViewModel = new SelectFuncViewModel(moduleDriverSWListener);
            this.DataContext = this.ViewModel;

            ViewName = pageName;

            this.FlowDirection = CultureService.SettingFlowDirection();
        }

        public SelectFuncViewModel ViewModel { get; set; }

        private void InitCheckedPrint(object sender, RoutedEventArgs e)
        {
            Logger.WriteDebugging("START");
            // Set before the null check, so even an event with no sender records that a check box
            // changed.
            this.ViewModel.IsChangeCheckBox = true;
            if (sender == null)
            {
                Logger.WriteDebugging("Check value null");
                return;
            }

            // The check box's data context is the driver row it belongs to; its ModuleConfigList
            // holds that driver's modules.
            ModuleDriverSWListener selectModuleDriverSW = (sender as CheckBox).DataContext as ModuleDriverSWListener;
            if (selectModuleDriverSW.IsTypeDriverPrint)
            {
                foreach (ModuleConfig module in selectModuleDriverSW.ModuleConfigList)
                {
                    // HasFlag matches any category that includes Print, so a recommended
                    // Print|Scan module is checked too; modules that are not recommended keep
                    // their current state.
                    if ((module.Category.HasFlag(ModuleCategories.Print)) && (module.IsRecommanded))
                    {
                        module.IsChecked = true;
                    }
                }
            }
            // Duplex support is recomputed after the module states change, using the duplex value
            // currently selected.
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
            Logger.WriteDebugging("END");
        }

        private void UncheckedAllPrint(object sender, RoutedEventArgs e)
        {
            Logger.WriteDebugging("START");
            this.ViewModel.IsChangeCheckBox = true;
            if (sender == null)
            {
                Logger.WriteDebugging("Check value null");
                return;
            }

            ModuleDriverSWListener selectModuleDriverSW = (sender as CheckBox).DataContext as ModuleDriverSWListener;
            // Modules are cleared only when the driver no longer has the print type, and nothing
            // is re-checked here.
            if (!selectModuleDriverSW.IsTypeDriverPrint)
            {
                ResetAllTypePrint(selectModuleDriverSW);
            }
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Applies ResetTypePrint to each module of the driver; each module is judged on its own.
        /// </summary>
        private void ResetAllTypePrint(ModuleDriverSWListener currentDriver)
        {
            foreach (ModuleConfig module in currentDriver.ModuleConfigList)
            {
                ResetTypePrint(module, currentDriver);
            }
        }

        /// <summary>
        /// Clears a module that belongs to print alone, or to print combined only with types the
        /// driver has turned off. For example, a Print|Scan module is cleared when IsTypeDriverScan
        /// is false and kept when it is true. Categories are compared exactly, so modules without
        /// Print, or with other flag combinations, are left as they are.
        /// </summary>
        private void ResetTypePrint(ModuleConfig module, ModuleDriverSWListener currentDriver)
        {
            if (module.Category == ModuleCategories.Print)
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Print | ModuleCategories.Scan)) && (!currentDriver.IsTypeDriverScan))
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Print | ModuleCategories.Fax)) && (!currentDriver.IsTypeDriverFax))
            {
                module.IsChecked = false;
                return;
            }

            // Both other types must be off; if either fax or scan is still set, the Print|Fax|Scan
            // module stays checked.
            if ((module.Category == (ModuleCategories.Print | ModuleCategories.Fax | ModuleCategories.Scan)) &&
                (!currentDriver.IsTypeDriverScan && !currentDriver.IsTypeDriverFax))
            {
                module.IsChecked = false;
                return;
            }
        }

        private void InitCheckedFax(object sender, RoutedEventArgs e)
        {
            Logger.WriteDebugging("START");
            this.ViewModel.IsChangeCheckBox = true;
            if (sender == null)
            {
                Logger.WriteDebugging("Check value null");
                return;
            }

            ModuleDriverSWListener selectModuleDriverSW = (sender as CheckBox).DataContext as ModuleDriverSWListener;
            if (selectModuleDriverSW.IsTypeDriverFax)
            {
                foreach (ModuleConfig module in selectModuleDriverSW.ModuleConfigList)
                {
                    // Same pattern as the print handler: only recommended modules whose category
                    // includes Fax are checked.
                    if ((module.Category.HasFlag(ModuleCategories.Fax)) && (module.IsRecommanded))
                    {
                        module.IsChecked = true;
                    }
                }
            }
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
            Logger.WriteDebugging("END");
        }

        private void UncheckedAllFax(object sender, RoutedEventArgs e)
        {
            Logger.WriteDebugging("START");
            this.ViewModel.IsChangeCheckBox = true;
            if (sender == null)
            {
                Logger.WriteDebugging("Check value null");
                return;
            }

            ModuleDriverSWListener selectModuleDriverSW = (sender as CheckBox).DataContext as ModuleDriverSWListener;
            if (!selectModuleDriverSW.IsTypeDriverFax)
            {
                // Clears fax-only modules and fax combinations whose other types are all off for
                // this driver.
                ResetAllTypeFax(selectModuleDriverSW);
            }
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
            Logger.WriteDebugging("END");
        }

        private void ResetAllTypeFax(ModuleDriverSWListener currentDriver)
        {
            foreach (ModuleConfig module in currentDriver.ModuleConfigList)
            {
                ResetTypeFax(module, currentDriver);
            }
        }

        /// <summary>
        /// Mirrors ResetTypePrint, with Fax as the type being removed. For example, a Fax|Scan
        /// module survives while IsTypeDriverScan is true and is cleared once it is false.
        /// </summary>
        private void ResetTypeFax(ModuleConfig module, ModuleDriverSWListener currentDriver)
        {
            if (module.Category == ModuleCategories.Fax)
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Print | ModuleCategories.Fax)) && (!currentDriver.IsTypeDriverPrint))
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Fax | ModuleCategories.Scan)) && (!currentDriver.IsTypeDriverScan))
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Print | ModuleCategories.Fax | ModuleCategories.Scan)) &&
                (!currentDriver.IsTypeDriverPrint && !currentDriver.IsTypeDriverScan))
            {
                module.IsChecked = false;
                return;
            }
        }

        private void InitCheckedScan(object sender, RoutedEventArgs e)
        {
            Logger.WriteDebugging("START");
            this.ViewModel.IsChangeCheckBox = true;
            if (sender == null)
            {
                Logger.WriteDebugging("Check value null");
                return;
            }

            ModuleDriverSWListener selectModuleDriverSW = (sender as CheckBox).DataContext as ModuleDriverSWListener;
            if (selectModuleDriverSW.IsTypeDriverScan)
            {
                foreach (ModuleConfig module in selectModuleDriverSW.ModuleConfigList)
                {
                    // Only recommended modules whose category includes Scan are checked, and only
                    // when the driver has the scan type.
                    if ((module.Category.HasFlag(ModuleCategories.Scan)) && (module.IsRecommanded))
                    {
                        module.IsChecked = true;
                    }
                }
            }
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
            Logger.WriteDebugging("END");
        }

        private void UncheckedAllScan(object sender, RoutedEventArgs e)
        {
            Logger.WriteDebugging("START");
            this.ViewModel.IsChangeCheckBox = true;
            if (sender == null)
            {
                Logger.WriteDebugging("Check value null");
                return;
            }

            ModuleDriverSWListener selectModuleDriverSW = (sender as CheckBox).DataContext as ModuleDriverSWListener;
            if (!selectModuleDriverSW.IsTypeDriverScan)
            {
                // Scan modules are cleared only when the driver no longer has the scan type.
                ResetAllTypeScan(selectModuleDriverSW);
            }
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
            Logger.WriteDebugging("END");
        }

        private void ResetAllTypeScan(ModuleDriverSWListener currentDriver)
        {
            foreach (ModuleConfig module in currentDriver.ModuleConfigList)
            {
                ResetTypeScan(module, currentDriver);
            }
        }

        /// <summary>
        /// Selection changed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            // Refreshing the default view of DriverCollection re-applies any sorting or filtering
            // on it for the new selection before duplex support is rechecked.
            System.Windows.Data.CollectionViewSource.GetDefaultView(this.ViewModel.DriverCollection).Refresh();
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
        }

        /// <summary>
        /// Mirrors ResetTypePrint, with Scan as the type being removed; a Print|Fax|Scan module is
        /// cleared only when print and fax are both off.
        /// </summary>
        private void ResetTypeScan(ModuleConfig module, ModuleDriverSWListener currentDriver)
        {
            if (module.Category == ModuleCategories.Scan)
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Print | ModuleCategories.Scan)) && (!currentDriver.IsTypeDriverPrint))
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Fax | ModuleCategories.Scan)) && (!currentDriver.IsTypeDriverFax))
            {
                module.IsChecked = false;
                return;
            }

            if ((module.Category == (ModuleCategories.Print | ModuleCategories.Fax | ModuleCategories.Scan)) &&
                (!currentDriver.IsTypeDriverPrint && !currentDriver.IsTypeDriverFax))
            {
                module.IsChecked = false;
                return;
            }
        }

        private void SidedPrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // SelectedValue is unboxed as an int, so the combo box's values must be ints.
            // SelectedDuplex is stored before it is passed to the duplex check.
            this.ViewModel.SelectedDuplex = (int)comboBox.SelectedValue;
            this.ViewModel.CheckModuleForSupportDuplex(this.ViewModel.SelectedDuplex);
        }
    }
}
