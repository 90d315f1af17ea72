using Install.Common;
using Install.Common.Enums;
using Install.Model;
using Install.ViewModel.Base;
using System.Collections.ObjectModel;

namespace Install.ViewModel
{
    /// <summary>
    /// Holds two separate printer lists, each bound to its own ListView with its own select-all box
    /// in the view.
    /// </summary>
    public class SelectPrinterViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Bound through a ContentPresenter; replacing the collection rebuilds the list template,
        /// while item changes arrive via the collection's own notifications.
        /// </summary>
        private ObservableCollection<Printer> _printerSearch;
        public ObservableCollection<Printer> PrinterSearch
        {
            get { return _printerSearch; }
            set
            {
                if (_printerSearch != value)
                {
                    _printerSearch = value;
                    OnPropertyChanged(nameof(PrinterSearch));
                }
            }
        }
        /// <summary>
        /// Printers added by hand; handled separately from PrinterSearch so each list keeps its own
        /// select-all state.
        /// </summary>
        private ObservableCollection<Printer> _printerManual;
        public ObservableCollection<Printer> PrinterManual
        {
            get { return _printerManual; }
            set
            {
                if (_printerManual != value)
                {
                    _printerManual = value;
                    OnPropertyChanged(nameof(PrinterManual));
                }
            }
        }
        private Printer _printer;
        public Printer Printer
        {
            get { return _printer; }
            set { SetProperty(ref _printer, value); }
        }
        /// <summary>
        /// Starts empty rather than null so bindings show no text before a value is set.
        /// </summary>
        private string _retInformations = string.Empty;
        public string RetInformations
        {
            get { return _retInformations; }
            set { SetProperty(ref _retInformations, value); }
        }

        #endregion Properties

        #region  Methods

        #endregion Methods
    }
}
