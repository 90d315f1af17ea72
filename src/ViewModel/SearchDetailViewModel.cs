/*
 * Backs the detailed-search dialog. Pressing OK checks the entered community name, hands it to the
 * discovery service, closes the dialog and reruns the printer search. That search runs through a
 * modal progress dialog, and its result is written into the SelectPrinterViewModel property,
 * replacing that view model's PrinterSearch list.
 */
using System;
using System.Windows.Input;

using Install.Common;
using Install.Common.Log;
using Install.Model.DeviceManager;
using Install.Properties;
using Install.View;
using Install.ViewModel.Command;

namespace Install.ViewModel
{
    public class SearchDetailViewModel : PropertyChangedBase
    {
        #region Init ViewModel

        /// <summary>
        /// Gets or sets the value of selectPrinterViewModel    
        /// </summary>
        public SelectPrinterViewModel SelectPrinterViewModel { get; set; }

        /// <summary>
        /// Gets or sets the discovery service
        /// </summary>
        public IDiscoveryService DiscoveryService { get; set; }

        /// <summary>
        /// Gets or sets the community name
        /// </summary>
        public string CommunityName { get; set; }

        /// <summary>
        /// Gets or sets clicking button OK
        /// </summary>
        public ICommand IsClickButtonOKCommand { get; set; }

        /// <summary>
        /// Focus action
        /// </summary>
        public Action FocusAction { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchDetailViewModel" /> class.
        /// </summary>
        public SearchDetailViewModel()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // The service comes from the factory rather than the caller, and ClickButtonOK later
            // writes the community name into whichever instance this property holds.
            this.DiscoveryService = DiscoveryServiceFactory.Create();
            this.CommandButton();
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Click button OK
        /// </summary>
        /// <param name="closeable">Click closeable</param>
        public void ClickButtonOK(ICloseable closeable)
        {          
            Logger.WriteDebugging(LogMessageConstants.START);
            // Null and empty names are rejected alike; a name made only of spaces passes. On
            // rejection a warning popup is shown, FocusAction runs synchronously on the UI thread
            // to put the cursor back in the field, and the method returns without closing or
            // searching.
            if (string.IsNullOrEmpty(this.CommunityName))
            {
                var confirmMessageSettings = new ConfirmMessageSettings
                                             {
                                                 MessageType = MessageType.WarningError,
                                                 MessageHeader = Resources.UI_WARNING_TITLE,
                                                 MessageContent = Resources.MSG_EMPTY_COMMUNITY_NAME
                                             };
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(confirmMessageSettings);

                // Make cursor focus in community
                Utilities.RunInUiThreadSync(this.FocusAction);
                return;
            }

            // The name is stored on the service before the search starts. With a null closeable
            // the name is still stored, but the dialog stays open and no search runs.
            this.DiscoveryService.CommunityName = this.CommunityName;
            if (closeable != null)
            {
                closeable.Close();
                // Closing first means the detail dialog is gone before the modal progress dialog
                // opens.
                this.SearchingPrinter();
            }    
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        /// <summary>
        /// Searching Printer
        /// </summary>
        public void SearchingPrinter()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // The old results are cleared in place, so a list bound to the current collection
            // empties even if the progress dialog returns nothing.
            if (this.SelectPrinterViewModel != null && this.SelectPrinterViewModel.PrinterSearch != null)
            {
                this.SelectPrinterViewModel.PrinterSearch.Clear();
            }

            ProgressBarView formProgressBar = new ProgressBarView();
            formProgressBar.ViewModel.TriggerSearch = "Detail";
            formProgressBar.ViewModel.IsResearchPrinter = true;
            SwitchPages.ShowWindowDialog(formProgressBar);

            // Set value for search results
            if (formProgressBar.ViewModel != null && formProgressBar.ViewModel.PrinterSearch != null)
            {
                // A non-null result collection replaces PrinterSearch through its setter, which
                // raises the change notification; otherwise the list stays as cleared above.
                this.SelectPrinterViewModel.PrinterSearch = formProgressBar.ViewModel.PrinterSearch;
            }
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        /// <summary>
        /// Command Button
        /// </summary>
        private void CommandButton()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // The OK button is always enabled, and the empty-name check happens inside
            // ClickButtonOK instead. The command parameter is cast to ICloseable, so it must be
            // the dialog or null.
            this.IsClickButtonOKCommand = new RelayCommand<ICloseable>(s => true, this.ClickButtonOK);
            Logger.WriteDebugging(LogMessageConstants.END);
        }
        #endregion
    }
}
