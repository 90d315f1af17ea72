/*
 * Holds the two printer lists the selection page binds to: one filled by discovery and one filled
 * by hand, along with the commands that fill them. Discovery runs through a modal progress dialog
 * whose result collection replaces PrinterSearch, while manual entries come from an add-printer
 * dialog and are appended to PrinterManual. IsSelectedPrinter checks both lists and, when
 * something is chosen, reports each selected printer as an analytics event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Install.Model;
using Install.Model.DeviceManager;
using Install.View;
using Install.ViewModel.Command;

namespace Install.ViewModel
{
    public partial class SelectPrinterViewModel : PropertyChangedBase
    {
        #region Init ViewModel

        /// <summary>
        /// Both lists start empty rather than null, so the page binds to real collections before
        /// any search.
        /// </summary>
        private ObservableCollection<Printer> printerSearch = new ObservableCollection<Printer>();
        private ObservableCollection<Printer> printerManual = new ObservableCollection<Printer>();

        public SelectPrinterViewModel()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // Constructing the view model already runs the first search and shows the progress
            // dialog, with isResearch false so the search is labelled "Initial". The commands are
            // created only afterwards, so they are null while that dialog is up.
            this.SearchingPrinterAsync(false);
            // In dummy mode two fixed sample entries are appended to the manual list, giving the
            // page rows to show.
            if (PrinterGeneratorFactory.IsDummyMode)
            {
                this.PrinterManual.Add(new Printer("ネットワークプリンタC", "2.2.2.2", "プリンタ2", true));
                this.PrinterManual.Add(new Printer("ネットワークプリンタD", "fe80::6162:ded8:6646:f429%6", "プリンタ3", true));
            }

            DeclareCommand();
            Logger.WriteDebugging(LogMessageConstants.END);
        }
        #endregion
        #region Public Command

        /// <summary>
        /// Gets or sets the command of search printer again
        /// </summary>
        public ICommand SearchPrinterCommand { get; set; }

        /// <summary>
        /// Gets or sets the command of add printer
        /// </summary>
        public ICommand AddPrinterCommand { get; set; }

        /// <summary>
        /// Gets or sets the command search detail
        /// </summary>
        public ICommand SearchDetailCommand { get; set; }

        /// <summary>
        /// Gets or sets the printer found by connect type which is default of printer
        /// </summary>
        public ObservableCollection<Printer> PrinterSearch
        {
            get
            {
                return this.printerSearch;
            }

            set
            {
                this.printerSearch = value;
                // Bindings switch to a new instance only through this notification; changes inside
                // the collection are reported by ObservableCollection itself.
                this.OnPropertyChanged("PrinterSearch");
            }
        }

        /// <summary>
        ///  Gets or sets the printer was added manual
        /// </summary>
        public ObservableCollection<Printer> PrinterManual
        {
            get
            {
                return this.printerManual;
            }

            set
            {
                this.printerManual = value;
                this.OnPropertyChanged("PrinterManual");
            }
        }

        /// <summary>
        /// Open the firm search detail
        /// </summary>
        public void SearchDetail()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            SearchDetailView searchDetailView = new SearchDetailView("SEARCH_DETAILS", this);
            SwitchPages.ShowWindowDialog(searchDetailView);
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        /// <summary>
        /// Declare the Command of button
        /// </summary>
        public void DeclareCommand()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // All three buttons are always enabled and ignore their string parameter. Only the
            // re-search button passes isResearch true, which produces the "Retry" label.
            AddPrinterCommand = new RelayCommand<string>(s => true, s => this.AddPrinter());
            SearchDetailCommand = new RelayCommand<string>(s => true, s => this.SearchDetail());
            SearchPrinterCommand = new RelayCommand<string>(s => true, s => this.SearchingPrinterAsync(true));
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        /// <summary>
        /// Add printer
        /// </summary>
        public void AddPrinter()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            AddPrinterView formAdd = new AddPrinterView("ADD_PRINTER");
            SwitchPages.ShowWindowDialog(formAdd);

            // A null GeneratedPrinter adds nothing; otherwise the printer is appended without any
            // duplicate check.
            if (formAdd.ViewModel.GeneratedPrinter != null)
            {
                this.PrinterManual.Add(formAdd.ViewModel.GeneratedPrinter);
            }

            Logger.WriteDebugging("listSearchResults : {0}", this.PrinterManual.Count);
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Check if printer is selected or not
        /// </summary>
        /// <returns>True if device was selected by user or manual, false otherwise</returns>
        public bool IsSelectedPrinter()
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            bool isSelected = false;
            // A null list on either side yields false without scanning the other list.
            if (this.PrinterSearch == null || this.PrinterManual == null)
            {
                return false;
            }

            // One selected printer in either list is enough. Because the analytics events are sent
            // here, every call that returns true sends them again.
            if (this.PrinterSearch.Any(x => x.IsSelected) || this.PrinterManual.Any(x => x.IsSelected))
            {
                isSelected = true;

                // Send GA
                this.CollectGA();
            }

            Logger.WriteDebugging("Check value : {0}", isSelected);
            Logger.WriteDebugging(LogMessageConstants.END);
            return isSelected;
        }

        /// <summary>
        /// Search printers and show the progress dialog
        /// </summary>
        public void SearchingPrinterAsync(bool isResearch)
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            if (this.PrinterSearch != null)
            {
                // The current list is emptied in place before the dialog opens; the results later
                // replace it entirely.
                this.PrinterSearch.Clear();
            }

            // Results are read off the progress view model once ShowWindowDialog returns, and this
            // method starts no background work itself.
            ProgressBarView formProgressBar = new ProgressBarView();
            formProgressBar.ViewModel.IsResearchPrinter = isResearch;
            SwitchPages.ShowWindowDialog(formProgressBar);

            // Set data to the search results
            this.StatusOfProgressBar(formProgressBar, isResearch);
            Logger.WriteDebugging(LogMessageConstants.END);
        }

        /// <summary>
        /// Status Of ProgressBar
        /// </summary>
        /// <param name="progressBar">Progress bar view</param>
        /// <param name="isResearch">Is re-search</param>
        private void StatusOfProgressBar(ProgressBarView progressBar, bool isResearch)
        {
            // If the progress view model or its list is null, neither the label nor PrinterSearch
            // changes. Otherwise TriggerSearch becomes "Initial", or "Retry" when isResearch is
            // true, and the dialog's collection becomes PrinterSearch.
            if (progressBar.ViewModel != null && progressBar.ViewModel.PrinterSearch != null)
            {
                progressBar.ViewModel.TriggerSearch = "Initial";
                if (isResearch)
                {
                    progressBar.ViewModel.TriggerSearch = "Retry";
                }

                this.PrinterSearch = progressBar.ViewModel.PrinterSearch;
            }
        }

        /// <summary>
        /// Collect GA
        /// </summary>
        private void CollectGA()
        {
            if (this.PrinterSearch != null && this.PrinterSearch.Count > 0)
            {
                foreach (var item in this.PrinterSearch)
                {
                    if (item.IsSelected)
                    {
                        // The label is the name and connection type joined by " /". For example, a
                        // printer named P1 whose type prints as T gives "P1 /T", sent under
                        // "Resource Auto".
                        var label = item.Name + " /" + item.ConnectionType.ToString();
                        Logger.WriteGASendEvent("SelectPrinter", "Resource Auto", label, GAConstants.GANUMBER);
                    }
                }
            }

            if (this.PrinterManual != null && this.PrinterManual.Count > 0)
            {
                foreach (var item in this.PrinterManual)
                {
                    if (item.IsSelected)
                    {
                        var label = item.Name + " /" + item.ConnectionType.ToString();
                        // Manual entries are reported the same way under "Resource Manual", one
                        // event for each selected printer.
                        Logger.WriteGASendEvent("SelectPrinter", "Resource Manual", label, GAConstants.GANUMBER);
                    }
                }
            }
        }
        #endregion
    }
}
