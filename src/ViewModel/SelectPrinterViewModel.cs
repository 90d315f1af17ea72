/*
 * Holds the chosen printer and a result text for binding; each setter notifies through
 * SetProperty.
 */
using Install.Common;
using Install.Model;
using System.Collections.ObjectModel;

namespace Install.ViewModel
{
    public partial class SelectPrinterViewModel : PropertyChangedBase
    {
        #region Properties
        private Printer _printer;
        public Printer Printer
        {
            get { return _printer; }
            set { SetProperty(ref _printer, value); }
        }
        /// <summary>
        /// Starts empty rather than null, so bound text shows nothing before any result.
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
