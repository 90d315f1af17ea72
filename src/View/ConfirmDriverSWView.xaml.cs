using Install.Common;
using Install.Model;
using Install.ViewModel;
using System.Windows;

namespace Install.View
{
    /// <summary>
    /// ConfirmDriverSWView.xaml interaction logic: the drivers and software of one printer, to check or uncheck.
    /// </summary>
    public partial class ConfirmDriverSWView : BaseWindow, ICloseable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmDriverSWView"/> class.
        /// </summary>
        /// <param name="moduleDriverSW">The printer with its modules</param>
        /// <param name="popUpName">Name of the pop-up</param>
        public ConfirmDriverSWView(ModuleDriverSWListener moduleDriverSW, string popUpName)
        {
            InitializeComponent();
            FlowDirection = CultureService.SettingFlowDirection();

            this.PopUpWindowName = popUpName;
            this.ViewModel = new ConfirmDriverSWViewModel(moduleDriverSW);
            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// Gets or sets the view model of the pop-up
        /// </summary>
        public ConfirmDriverSWViewModel ViewModel { get; set; }

        /// <summary>
        /// Cancel: closes the pop-up and leaves ViewModel.IsClickOK false.
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CloseConfirmDriverSWView(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void ICloseable.Close()
        {
            Close();
        }
    }
}
