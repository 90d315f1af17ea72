using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Install.Common;
using Install.Common.Log;
using Install.Model;
using Install.Model.ModuleManager;
using Install.ViewModel.Command;

namespace Install.ViewModel
{
    /// <summary>
    /// View model for the module info progress bar.
    /// Gets driver and SW module info for the selected printers
    /// </summary>
    public class ProgressBarForModuleInfoViewModel : PropertyChangedBase, IDisposable
    {
        #region field
        /// <summary>
        /// Cancellation for use in user cancel processing async method
        /// </summary>
        private CancellationTokenSource cancellationSource = new CancellationTokenSource();
        /// <summary>
        /// Flag to show is disposed or not
        /// </summary>
        private bool disposedValue = false;

        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the ProgressBarForModuleInfoViewModel class.
        /// </summary>
        public ProgressBarForModuleInfoViewModel()
        {
            // The module source is fixed for the lifetime of this view model; GetModuleInfoAsync
            // and the dummy-mode progress both read Progress and ModuleConfigList from this same
            // instance.
            this.ConfigurateModule = ConfigurateModuleFactory.Create();
            // The command can always execute and ignores its string parameter; a cancel is
            // honoured at any point, including after the work has finished.
            this.CancelProgressModuleInfoCommand = new RelayCommand<string>(
               parameter => true,
               parameter =>
               {
                   this.CancelDiscoveryDriver();
               });
        }
        #endregion

        #region property
        /// <summary>
        /// Gets command of cancel progress module info
        /// </summary>
        public ICommand CancelProgressModuleInfoCommand { get; set; }

        /// <summary>
        /// Gets or sets close action
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// Gets or sets value of ConfigurateModule
        /// </summary>
        public IConfigurateModule ConfigurateModule { get; set; }
        #endregion

        #region Public Method
        /// <summary>
        /// Cancel Progress when user cancel check info driver and sw for printer
        /// </summary>
        /// <returns>
        /// bool
        /// </returns>
        public bool CancelProgress()
        {
            Logger.WriteDebugging(Constants.STR_START);
            Logger.WriteDebugging("Check value : {0}", this.cancellationSource.IsCancellationRequested);
            Logger.WriteDebugging(Constants.STR_END);
            // Only reports whether a cancel was requested; it does not cancel anything itself.
            return this.cancellationSource.IsCancellationRequested;
        }

        /// <summary>
        /// Get List Printer from SelectPrinterView User selected and get ModuleInfo
        /// </summary>
        /// <param name="printerSearch">
        /// ObservableCollection<Printer>
        /// </param>
        /// <param name="printerManual">
        /// ObservableCollection<Printer>
        /// </param>
        /// <returns>
        /// Collection<ModuleDriverSWListener>
        /// </returns>
        public async Task<Collection<ModuleDriverSWListener>> GetModuleInfoAsync(ObservableCollection<Printer> printerSearch, ObservableCollection<Printer> printerManual)
        {
            Logger.WriteDebugging(Constants.STR_START);
            // Created before the try block so the caller always receives a collection, possibly
            // empty or partly filled, even when one of the caught exceptions ends the work early.
            var moduleDrivers = new Collection<ModuleDriverSWListener>();
            var printerCollection = new ObservableCollection<Printer>();
            try
            {
                this.GetListPrinterFromSelectPrinterView(printerSearch, printerManual, printerCollection);
                await this.GetListModuleDriversAsync(printerCollection, moduleDrivers).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is DivideByZeroException
                                    || ex is NullReferenceException
                                    || ex is TaskCanceledException)
            {
                Logger.WriteError(ex, false);
            }

            if (moduleDrivers != null)
            {
                Logger.WriteDebugging(
                    "ListModuleDriverSWListener : {0}", moduleDrivers.Count);
            }
            else
            {
                Logger.WriteDebugging("Check value null");
            }

            Logger.WriteDebugging(Constants.STR_END);

            return moduleDrivers;
        }

        /// <summary>
        /// Cancel discovery driver
        /// </summary>
        public void CancelDiscoveryDriver()
        {
            Logger.WriteDebugging(Constants.STR_START);
            // Below PROGRESS_MAX the token is cancelled and a wait cursor is shown for half a
            // second. At or above PROGRESS_MAX the work counts as finished, so the token is left
            // alone and the view only closes.
            if (this.ConfigurateModule.Progress < Constants.PROGRESS_MAX)
            {
                this.cancellationSource.Cancel();
                // Invoke is synchronous, so the cursor is already set before this thread sleeps.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                }));
                // This blocks the calling thread. When the command runs on the UI thread, the wait
                // cursor cannot be repainted until the sleep ends.
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = null;
                }));
            }

            // The view closes whether or not a cancel was requested.
            Utilities.RunInUiThreadSync(this.CloseAction);
            Logger.WriteDebugging(Constants.STR_END);
        }
        #endregion

        #region Method for GetPrinterConfig

        /// <summary>
        /// Get List Module driver and SW register.
        /// </summary>
        /// <param name="printerCollection">ObservableCollection<Printer> Collection of selected printer</param>
        /// <param name="moduleDrivers">Collection<ModuleDriverSW>collection of module SW</param>
        /// <returns>Task</returns>
        private async Task GetListModuleDriversAsync(ObservableCollection<Printer> printerCollection, Collection<ModuleDriverSWListener> moduleDrivers)
        {
            // GetModuleInfoAsync always passes a collection here; this check only matters for
            // other callers. An empty selection still reaches GetModuleConfigAsync.
            if (printerCollection != null)
            {
                // Reset before the fetch so the bar starts from zero each time the module info is
                // gathered.
                this.ConfigurateModule.Progress = 0;
                await this.ConfigurateModule.GetModuleConfigAsync(printerCollection, this.cancellationSource.Token).ConfigureAwait(false);
                // A null list means there is no module info to match against, so the view closes
                // and moduleDrivers stays empty.
                if (this.ConfigurateModule.ModuleConfigList == null)
                {
                    Utilities.RunInUiThreadSync(this.CloseAction);
                }
                else
                {
                    // Must run before GetListModuleDriverSW, because that method closes the view
                    // as its last step.
                    await ShowDummyProgressAsync().ConfigureAwait(false);
                    GetListModuleDriverSW(moduleDrivers, printerCollection);
                }
            }
        }

        /// <summary>
        /// This function uses task.delay to show progress when dummy mode
        /// </summary>
        /// <returns>Task</returns>
        private async Task ShowDummyProgressAsync()
        {
            Logger.WriteDebugging("moduleconfigList : {0}", this.ConfigurateModule.ModuleConfigList.Count);
            // Outside dummy mode this adds no delay; progress comes from GetModuleConfigAsync
            // alone.
            if (ConfigurateModuleFactory.IsDummyMode)
            {
                await this.StepDummyProgressAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// This function steps the progress with a delay when dummy
        /// </summary>
        /// <returns>Task</returns>
        private async Task StepDummyProgressAsync()
        {
            // The bound is inclusive, so the bar ends at exactly PROGRESS_MAX. For example, a
            // PROGRESS_MAX of 100 gives 101 steps of at least 10 ms each, about one second in
            // total, regardless of how many printers there are.
            for (var percent = 0; percent <= Common.Constants.PROGRESS_MAX; percent++)
            {
                this.ConfigurateModule.Progress = percent;
                await Task.Delay(10).ConfigureAwait(false);
                // Cancellation is checked after each step, so Progress stops short of
                // PROGRESS_MAX. After an early return the module list is still built by the
                // caller.
                if (this.cancellationSource.IsCancellationRequested)
                {
                    Logger.WriteDebugging("Cancel search Driver/SW");
                    Logger.WriteDebugging(Constants.STR_END);
                    return;
                }
            }
        }

        /// <summary>
        /// Get List Module Driver SW register.
        /// </summary>
        /// <param name="moduleDrivers">Collection<ModuleDriverSW>collection of module SW</param>
        /// <param name="printerCollection">ObservableCollection<Printer> Collection of selected printer</param>
        /// <returns>Collection<ModuleDriverSW></returns>
        private Collection<ModuleDriverSWListener> GetListModuleDriverSW(Collection<ModuleDriverSWListener> moduleDrivers, ObservableCollection<Printer> printerCollection)
        {
            Logger.WriteDebugging(Constants.STR_START);
            foreach (var printer in printerCollection)
            {
                Logger.WriteDebugging("Printer {0} is selected", printer.Name);
                // A new collection per printer, so each listener only holds the configs that match
                // that printer.
                var moduleConfigList = new Collection<ModuleConfig>();
                this.AddToModuleConfigList(printer, moduleConfigList);

                // moduleConfigList was just created and is never null here; a printer with no
                // matching config still gets a listener with an empty list.
                if (moduleConfigList != null)
                {
                    this.ReplaceModuleName(moduleConfigList, printer.Name);

                    var moduleInfoSW = new ModuleDriverSWListener(printer.Name, printer.ConnectionType, printer.ConnectionTypeStr, moduleConfigList);
                    // A clone is added, so later changes to moduleInfoSW are not visible through
                    // the returned collection.
                    moduleDrivers.Add(moduleInfoSW.Clone());
                }
            }

            Utilities.RunInUiThreadSync(this.CloseAction);
            Logger.WriteDebugging(Constants.STR_END);
            return moduleDrivers;
        }

        /// <summary>
        /// For use replace vendor name in moduleconfig name
        /// </summary>
        /// <param name="moduleConfigs">
        /// Collection<ModuleConfig>
        /// </param>
        /// <param name="printerName">
        /// string
        /// </param>
        private void ReplaceModuleName(Collection<ModuleConfig> moduleConfigs, string printerName)
        {
            Logger.WriteDebugging("moduleconfigList : {0}", moduleConfigs.Count);
            foreach (var moduleConfig in moduleConfigs)
            {
                // This rewrites ModuleName on the clones made in AddToModuleConfigList, not on the
                // entries in ConfigurateModule.ModuleConfigList.
                moduleConfig.ModuleName = Utilities.ReplaceVerndorNameInModuleName(moduleConfig.ModuleName, printerName);
            }
        }

        /// <summary>
        /// Add to ModuleConfigList
        /// </summary>
        /// <param name="printer">
        /// Printer
        /// </param>
        /// <param name="moduleConfigList">
        /// Collection<ModuleConfig>
        /// </param>
        private void AddToModuleConfigList(Printer printer, Collection<ModuleConfig> moduleConfigList)
        {
            foreach (var moduleConfig in this.ConfigurateModule.ModuleConfigList)
            {
                // A config belongs to a printer only when both the name and the destination match,
                // compared ordinal and case-insensitively.
                if (printer.Name.Equals(
                    moduleConfig.PrinterName,
                    StringComparison.OrdinalIgnoreCase) &&
                    printer.Destination.Equals(
                    moduleConfig.Destination,
                    StringComparison.OrdinalIgnoreCase))
                {
                    // This compares the source entry with clones already in the list. Whether
                    // duplicates are skipped therefore depends on how ModuleConfig defines
                    // equality.
                    if (!moduleConfigList.Contains(moduleConfig))
                    {
                        moduleConfigList.Add(moduleConfig.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// Get ListPrinter from SelectPrinterView User selected.
        /// </summary>
        /// <param name="printerSearch">ObservableCollection<Printer></param>
        /// <param name="printerManual">ObservableCollection<Printer></param>
        /// <param name="printerCollection">ObservableCollection<Printer></param>
        private void GetListPrinterFromSelectPrinterView(ObservableCollection<Printer> printerSearch, ObservableCollection<Printer> printerManual, ObservableCollection<Printer> printerCollection)
        {
            Logger.WriteDebugging(Constants.STR_START);
            if (printerSearch != null)
            {
                foreach (var printer in printerSearch)
                {
                    Logger.WriteDebugging("ListPrinterSearch : {0}", printerSearch.Count);
                    // Only selected printers are kept. Searched printers come first and manual
                    // ones after, which sets the order of the resulting listeners.
                    if (printer.IsSelected)
                    {
                        printerCollection.Add(printer);
                    }
                }
            }

            if (printerManual != null)
            {
                Logger.WriteDebugging("ListPrinterManual : {0}", printerManual.Count);
                foreach (var printer in printerManual)
                {
                    if (printer.IsSelected)
                    {
                        printerCollection.Add(printer);
                    }
                }
            }

            Logger.WriteDebugging(Constants.STR_END);
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// Override Dispose method
        /// </summary>
        /// <param name="disposing">
        /// Bool
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // After disposal the source is null, so any later cancel or progress call on
                    // this instance throws.
                    this.cancellationSource.Dispose();
                    this.cancellationSource = null;
                }

                this.disposedValue = true;
            }
        }
        #endregion
    }
}
