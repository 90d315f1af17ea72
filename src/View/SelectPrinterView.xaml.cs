/*
 * Code-behind for a printer selection page that creates its view model on first load and keeps a
 * header "select all" checkbox in step with each printer's IsSelected flag, for two lists: search
 * results and manually added printers. The select-all handlers mark every printer selected, and
 * the clear-all handlers clear them all. When a single row is unchecked, the header is unchecked
 * too, and a flag stops that header change from clearing every other row. Row checks and loads
 * recheck the header once every item is selected. Each list view is found by name inside a content
 * presenter's template, so the lookups need that template applied.
 */
using Install.Common;
using Install.Model;
using Install.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Install.View
{
    public partial class SelectPrinterView : BasePage
    {
        /// <summary>
        /// Sets the page name and the culture-dependent flow direction.
        /// </summary>
        public SelectPrinterView(string pageName)
        {
            InitializeComponent();
            ViewName = pageName;
            FlowDirection = CultureService.SettingFlowDirection();
        }

        public SelectPrinterViewModel ViewModel { get; set; }

        /// <summary>
        /// Removes itself from Loaded after the first run, so a later Loaded event does not replace
        /// the view model and DataContext.
        /// </summary>
        public void SelectPrinterView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel = new SelectPrinterViewModel();
            DataContext = ViewModel;
            Loaded -= SelectPrinterView_Loaded;
        }

        /// <summary>
        /// Set when a single search-row checkbox is cleared, so the header uncheck that follows
        /// leaves the other rows selected.
        /// </summary>
        private bool individualChkBxUnCheckedFlag { get; set; }

        private bool individualChkBxManualUnCheckedFlag { get; set; }

        private void SelectedAllPrinterSearch(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null || ViewModel.PrinterSearch == null)
            {
                return;
            }
            // Resets the flag so that a later header uncheck made by the user clears every row
            // again.
            individualChkBxUnCheckedFlag = false;
            foreach (Printer printer in ViewModel.PrinterSearch)
            {
                printer.IsSelected = true;
            }
        }

        private void UnselectedAllPrinterSearch(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null || ViewModel.PrinterSearch == null)
            {
                return;
            }
            // For example, with three selected printers and one row cleared, the row handler sets
            // the flag and unchecks the header, so this handler leaves the other two selected.
            if (!individualChkBxUnCheckedFlag)
            {
                foreach (Printer printer in ViewModel.PrinterSearch)
                {
                    printer.IsSelected = false;
                }
            }
        }

        private void PrinterSearchCb_Checked(object sender, RoutedEventArgs e)
        {
            PrinterSearchCheckAll();
        }

        private void PrinterSearchCb_Unchecked(object sender, RoutedEventArgs e)
        {
            // FindName searches the presenter's template, and the cast assumes the header of
            // column 0 is a CheckBox.
            ListView listView = _contentPresenter.ContentTemplate.FindName("lstPrinterSearch", _contentPresenter) as ListView;
            // The flag must be set before IsChecked changes, because unchecking the header raises
            // its Unchecked event right away. If the header was already unchecked, no event fires
            // and the flag stays set until select-all resets it.
            individualChkBxUnCheckedFlag = true;
            ((CheckBox)((GridView)listView.View).Columns[0].Header).IsChecked = false;
        }

        private void PrinterSearchCbHeader_Loaded(object sender, RoutedEventArgs e)
        {
            PrinterSearchCheckAll();
        }

        private void PrinterSearchCb_Loaded(object sender, RoutedEventArgs e)
        {
            PrinterSearchCheckAll();
        }

        /// <summary>
        /// Only ever sets the header to checked, never unchecked. An empty or null list leaves the
        /// header untouched.
        /// </summary>
        private void PrinterSearchCheckAll()
        {
            if (ViewModel != null && ViewModel.PrinterSearch != null)
            {
                if (ViewModel.PrinterSearch.Count > 0)
                {
                    ListView listView = _contentPresenter.ContentTemplate.FindName("lstPrinterSearch", _contentPresenter) as ListView;
                    CheckBox headerCheckBox = (CheckBox)((GridView)listView.View).Columns[0].Header;
                    // True only when every printer is selected. With 2 of 3 selected, Any finds
                    // the unselected one and the header is left as it was.
                    if (!ViewModel.PrinterSearch.Any(item => !item.IsSelected))
                    {
                        headerCheckBox.IsChecked = true;
                    }
                }
            }
        }

        private void SelectedAllPrinterManual(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null || ViewModel.PrinterManual == null)
            {
                return;
            }
            // Same rule as the search list, using the manual list's own flag.
            individualChkBxManualUnCheckedFlag = false;
            foreach (Printer printer in ViewModel.PrinterManual)
            {
                printer.IsSelected = true;
            }
        }

        private void UnselectedAllPrinterManual(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null || ViewModel.PrinterManual == null)
            {
                return;
            }
            if (!individualChkBxManualUnCheckedFlag)
            {
                foreach (Printer printer in ViewModel.PrinterManual)
                {
                    printer.IsSelected = false;
                }
            }
        }

        private void PrinterManualCb_Checked(object sender, RoutedEventArgs e)
        {
            PrinterManualCbCheckAll();
        }

        private void PrinterManualCb_Unchecked(object sender, RoutedEventArgs e)
        {
            ListView listView = _contentPresenterManual.ContentTemplate.FindName("lstPrinterManual", _contentPresenterManual) as ListView;
            // Set before unchecking the header so the manual clear-all handler keeps the other
            // rows selected.
            individualChkBxManualUnCheckedFlag = true;
            ((CheckBox)((GridView)listView.View).Columns[0].Header).IsChecked = false;
        }

        private void PrinterManualCbHeader_Loaded(object sender, RoutedEventArgs e)
        {
            PrinterManualCbCheckAll();
        }

        /// <summary>
        /// Mirrors the search-list check for the manual list: checks the header only when the list
        /// is non-empty and every item is selected.
        /// </summary>
        private void PrinterManualCbCheckAll()
        {
            if (ViewModel != null && ViewModel.PrinterManual != null)
            {
                if (ViewModel.PrinterManual.Count > 0)
                {
                    ListView listView = _contentPresenterManual.ContentTemplate.FindName("lstPrinterManual", _contentPresenterManual) as ListView;
                    CheckBox headerCheckBox = (CheckBox)((GridView)listView.View).Columns[0].Header;
                    if (!ViewModel.PrinterManual.Any(item => !item.IsSelected))
                    {
                        headerCheckBox.IsChecked = true;
                    }
                }
            }
        }

        private void PrinterManualCb_Loaded(object sender, RoutedEventArgs e)
        {
            PrinterManualCbCheckAll();
        }
    }
}
