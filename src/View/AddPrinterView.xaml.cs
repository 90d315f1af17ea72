using Install.Common;
using Install.ViewModel;
using System.Windows;

namespace Install.View
{
    /// <summary>
    /// AddPrinterView.xaml interaction logic: a printer added by hand, from its model name and IP address.
    /// </summary>
    public partial class AddPrinterView : BaseWindow, ICloseable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddPrinterView"/> class.
        /// </summary>
        /// <param name="popUpName">Name of the pop-up</param>
        public AddPrinterView(string popUpName)
        {
            InitializeComponent();
            FlowDirection = CultureService.SettingFlowDirection();

            this.PopUpWindowName = popUpName;
            this.ViewModel = new AddPrinterViewModel();
            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// Gets or sets the view model of the pop-up
        /// </summary>
        public AddPrinterViewModel ViewModel { get; set; }

        /// <summary>
        /// Loads the model list of the server once the pop-up is shown, so the search has models to filter.
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private async void AddPrinterViewLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= AddPrinterViewLoaded;
            await this.ViewModel.InitializeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Cancel: closes the pop-up without a printer (ViewModel.GeneratedPrinter stays null).
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CloseAddPrinterView(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void ICloseable.Close()
        {
            Close();
        }
    }
}
