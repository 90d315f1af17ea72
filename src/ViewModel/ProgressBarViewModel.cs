using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using static Install.Common.SwitchPages;
using Install.Model;
using Install.Model.DeviceManager;
using Install.Model.ExecuteChecker;
using Install.Properties;
using Install.ViewModel.Command;

namespace Install.ViewModel
{
    /// <summary>
    /// View Model for ProgressBar
    /// Handle action for dicovery printer and check content server
    /// </summary>
    public class ProgressBarViewModel : PropertyChangedBase, IDisposable
    {
        #region field
        /// <summary>
        /// Status text shown while processing.
        /// </summary>
        private string processingStatus = Resources.UI_PROCESSING_GET_PRINTER_INFO;

        /// <summary>
        /// Cancellation for use in user cancel processing async method
        /// </summary>
        private CancellationTokenSource cancellationSource = new CancellationTokenSource();

        /// <summary>
        /// Variable for ProgressPopup.
        /// </summary>
        private bool isEnableProgressPopup = true;

        /// <summary>
        /// When true, ServerAccessExecutable runs the detail search and skips the content server
        /// check.
        /// </summary>
        private bool isResearch;

        private IDiscoveryService discovery;

        /// <summary>
        /// Variable for Cancel button.
        /// </summary>
        private bool isEnableCancel = true;

        /// <summary>
        /// Flag to show is disposed or not
        /// </summary>
        private bool disposedValue = false;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ProgressBarViewModel class.
        /// </summary>
        public ProgressBarViewModel()
        {
            Logger.WriteDebugging(Constants.STR_START);
            this.DiscoveryService = DiscoveryServiceFactory.Create();
            // Reset on construction, and again before each search, so OnCancel's comparison with
            // PROGRESS_MAX reflects the current run.
            this.DiscoveryService.Progress = 0;
            this.DiscoveryService.IsCancelButton = true;
            this.CancelProcessingCommand = new RelayCommand<string>(
               parameter => true,
               parameter =>
               {
                   // The returned task is not awaited. Exceptions from OnCancel are not observed
                   // by the command.
                   this.OnCancel().ConfigureAwait(false);
               });
            Logger.WriteDebugging(Constants.STR_END);
        }
        #endregion

        #region Property
        /// <summary>
        /// Gets or sets the printers found by the search.
        /// </summary>
        public ObservableCollection<Printer> PrinterSearch { get; set; }

        /// <summary>
        /// Gets or sets ExecuteConditionChecker
        /// </summary>
        public IExecuteConditionChecker ExecuteConditionChecker { get; set; }

        /// <summary>
        /// Command process cancel progress 
        /// </summary>
        public ICommand CancelProcessingCommand { get; set; }

        /// <summary>
        /// Gets or sets CloseAction
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// Gets or sets trigger search
        /// </summary>
        public string TriggerSearch { get; set; }

        /// <summary>
        /// Gets or sets reset event for cancel
        /// </summary>
        public AutoResetEvent AutoEventCancel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Progress Popup is enabled.
        /// </summary>
        public bool IsEnableProgressPopup
        {
            get
            {
                return this.isEnableProgressPopup;
            }

            set
            {
                this.isEnableProgressPopup = value;
                this.OnPropertyChanged("IsEnableProgressPopup");
            }
        }

        /// <summary>
        /// Gets or sets value of the processing status.
        /// </summary>
        public string ProcessingStatus
        {
            get
            {
                return this.processingStatus;
            }

            set
            {
                this.processingStatus = value;
                this.OnPropertyChanged("ProcessingStatus");
            }
        }

        /// <summary>
        /// Gets or sets the discovery service.
        /// </summary>
        public IDiscoveryService DiscoveryService
        {
            get
            {
                return this.discovery;
            }

            set
            {
                this.discovery = value;
                this.OnPropertyChanged("DiscoveryService");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether printers are searched again for detail.
        /// </summary>
        public bool IsResearchPrinter
        {
            get
            {
                return this.isResearch;
            }

            set
            {
                this.isResearch = value;
                // Setting this only changes the status text; IsResearchPrinter itself raises no
                // change notification.
                if (this.isResearch)
                {
                    this.ProcessingStatus = Resources.UI_PROCESSING_SEARCHING_PRINTER;
                }
                else
                {
                    this.ProcessingStatus = Resources.UI_PROCESSING_GET_PRINTER_INFO;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Cancel button is enabled.
        /// </summary>
        public bool IsEnableCancel
        {
            get
            {
                return this.isEnableCancel;
            }

            set
            {
                this.isEnableCancel = value;
                this.OnPropertyChanged("IsEnableCancel");
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Check content server and search printers
        /// </summary>
        /// <returns>Task</returns>
        public async Task ServerAccessExecutable()
        {
            Logger.WriteDebugging(Constants.STR_START);
            // A new event for each run. CancelEvent blocks on it until the search signals that it
            // has ended.
            this.AutoEventCancel = new AutoResetEvent(false);
            if (this.IsResearchPrinter)
            {
                await this.SearchPrinterForDetail().ConfigureAwait(false);
            }
            else
            {
                await this.SearchPrinter().ConfigureAwait(false);
            }

            // CloseProgressWhenFinish has usually already signalled and cleared the event, so this
            // check only matters when it has not.
            if (this.AutoEventCancel != null)
            {
                this.AutoEventCancel.Set();
            }

            Logger.WriteDebugging(Constants.STR_END);
        }

        /// <summary>
        /// Cancel search printer
        /// </summary>
        public void CancelProgress()
        {
            Logger.WriteDebugging(Constants.STR_START);
            this.cancellationSource.Cancel();
            Logger.WriteDebugging(Constants.STR_END);
        }

        /// <summary>
        /// This function cancels the running search and closes the progress.
        /// </summary>
        /// <returns>Task</returns>
        public async Task OnCancel()
        {
            // Below PROGRESS_MAX the search is still running, so a wait cursor is shown for half a
            // second. CancelEvent clears the cursor later.
            if (this.DiscoveryService.Progress < Common.Constants.PROGRESS_MAX)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Thread.Sleep(500);
            }

            // Cleared before cancelling, so the discovery service can tell a user cancel apart
            // from normal completion.
            this.DiscoveryService.IsCancelButton = false;
            // CancelEvent blocks on AutoEventCancel; running it on a worker thread keeps that wait
            // off the UI thread.
            await Task.Run(() =>
            {
                this.CancelEvent();
            }).ConfigureAwait(false);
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
        /// <param name="disposing">Bool</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.cancellationSource.Dispose();
                    this.cancellationSource = null;
                    this.AutoEventCancel?.Dispose();
                }

                this.disposedValue = true;
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Cancel search printer and close the progress.
        /// </summary>
        private void CancelEvent()
        {
            Logger.WriteDebugging(Constants.STR_START);
            this.CancelProgress();
            if (this.AutoEventCancel != null)
            {
                // Waits until the search path signals that it has stopped, so the view does not
                // close while the search is still running.
                this.AutoEventCancel.WaitOne();
            }

            // Cleared so that ServerAccessExecutable and CloseProgressWhenFinish see that the
            // cancel path has taken over.
            this.AutoEventCancel = null;
            Utilities.RunInUiThreadSync(new Action(() =>
            {
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }
            }));
            Utilities.RunInUiThreadSync(this.CloseAction);
            Logger.WriteDebugging(Constants.STR_END);
        }
        #endregion

        /// <summary>
        /// Using for search printer again for detail
        /// </summary>
        /// <returns>Task</returns>
        private async Task SearchPrinterForDetail()
        {
            Logger.WriteDebugging(Constants.STR_START);
            this.DiscoveryService.Progress = 0;
            // ConfigureAwait(true) resumes on the captured context before PrinterSearch is
            // assigned.
            this.PrinterSearch = await this.DiscoveryService.DiscoveryAsync(true, this.cancellationSource.Token).ConfigureAwait(true);
            // Close progress when finish
            this.CloseProgressWhenFinish();
            this.SearchPrinterWriteLogGA();
            Logger.WriteDebugging(Constants.STR_END);
        }

        /// <summary>
        /// Searching printer when type is NOT VIEW_INFO(Searchnig printer first time)
        /// </summary>
        /// <returns>Task</returns>
        private async Task SearchPrinter()
        {
            Logger.WriteDebugging(Constants.STR_START);
            this.ExecuteConditionChecker = ExecuteConditionCheckerFactory.Create();
            await this.ExecuteConditionChecker.CheckContentServerAsync(this.cancellationSource.Token).ConfigureAwait(false);
            // A null version means the server check gave no result. The progress closes and no
            // printer search or analytics event runs.
            if (this.ExecuteConditionChecker.ServerIFVersion == null)
            {
                this.CloseProgressWhenFinish();
                return;
            }

            // An unsupported server version closes the main window here; the progress closes as
            // above (it refuses to close while AutoEventCancel is set), and no printer search or
            // analytics event runs.
            if (!this.SearchPrinterShowMessage())
            {
                this.CloseProgressWhenFinish();
                return;
            }

            this.DiscoveryService.Progress = 0;
            this.PrinterSearch = await this.DiscoveryService.DiscoveryAsync(false, this.cancellationSource.Token).ConfigureAwait(true);
            // Close progress when finish
            this.CloseProgressWhenFinish();
            // Write log GA
            this.SearchPrinterWriteLogGA();
            Logger.WriteDebugging(Constants.STR_END);
        }
        private void CloseProgressWhenFinish()
        {
            // Releases a waiting CancelEvent. This throws if the event has already been cleared to
            // null.
            this.AutoEventCancel.Set();
            this.AutoEventCancel = null;
            Utilities.RunInUiThreadSync(this.CloseAction);
        }//end CloseProgressWhenFinish

        private void SearchPrinterWriteLogGA()
        {
            string triggerSearch;
            if (string.IsNullOrEmpty(this.TriggerSearch))
            {
                // With no trigger given, events are labelled as the initial search.
                triggerSearch = "Initial";
            }
            else
            {
                triggerSearch = this.TriggerSearch;
            }

            // One analytics event is sent per printer found; an empty result sends a single Not
            // Found event with "-" as its label. A null PrinterSearch throws here.
            if (this.PrinterSearch.Count > 0)
            {
                foreach (var printer in this.PrinterSearch)
                {
                    var label = printer.Name + " /" + printer.ConnectionType;
                    var action = triggerSearch + "/Found";
                    Logger.WriteGASendEvent("PrinterSearch", action, label, GAConstants.GANUMBER);
                }
            }
            else
            {
                var action = triggerSearch + "/Not Found";
                Logger.WriteGASendEvent("PrinterSearch", action, "-", GAConstants.GANUMBER);
            }
        } // end SearchPrinterWriteLogGA

        private bool SearchPrinterShowMessage()
        {
            if (!this.ExecuteConditionChecker.EqualsSupportVersion(this.ExecuteConditionChecker.ServerIFVersion))
            {
                Utilities.RunInUiThreadSync(new Action(() =>
                {
                    ConfirmMessageUtils.ShowConfirmMessageOverPopup(
                        new ConfirmMessageSettings
                        {
                            MessageType = MessageType.WarningError,
                            MessageHeader = Resources.UI_WARNING_TITLE,
                            MessageContent = Resources.MSG_OLD_APP_PROHIBITED + Constants.NewLine[1].ToString() + Resources.MSG_NEED_TO_UPDATE_APP,
                        });
                    // IsFinishSetup is set before Close so the main window closes as a finished
                    // setup.
                    MWindow.ViewModel.IsFinishSetup = true;
                    MWindow.Close();
                }));
                return false;
            }

            return true;
        }
    }
}
