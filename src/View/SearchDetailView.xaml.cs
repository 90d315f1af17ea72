/*
 * Hosts a draggable search-detail pop-up whose community name is typed into a password box and
 * copied into SearchDetailViewModel by hand. The constructor seeds the box from the view model's
 * discovery service and copies that value back to the view model. Only then does it listen for
 * PasswordChanged, so each later edit is copied too. The view model can move focus to the box
 * through FocusAction.
 */
using Install.Common;
using Install.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace Install.View
{
    /// <summary>
    /// SearchDetailView.xaml の相互作用ロジック
    /// </summary>
    public partial class SearchDetailView : BaseWindow, ICloseable
    {
        SearchDetailViewModel viewModel;
        public SearchDetailView(string popUpName, SelectPrinterViewModel selectPrinterViewModel)
        {
            InitializeComponent();
            FlowDirection = CultureService.SettingFlowDirection();

            this.PopUpWindowName = popUpName;

            this.viewModel = new SearchDetailViewModel
            {
                FocusAction = () => { pbCommunityName.Focus(); },
                SelectPrinterViewModel = selectPrinterViewModel
            };
            this.DataContext = viewModel;
            // The PasswordChanged handler is attached only after this assignment, so the initial
            // value is copied to the view model explicitly on the next line.
            this.pbCommunityName.Password = viewModel.DiscoveryService.CommunityName;
            this.viewModel.CommunityName = this.pbCommunityName.Password;
            MouseLeftButtonDown += delegate { DragMove(); };
            pbCommunityName.PasswordChanged += OnPasswordChanged;
        }

        /// <summary>
        /// password changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be bound, so each
            // change is pushed to the view model here.
            this.viewModel.CommunityName = pbCommunityName.Password;
        }

        /// <summary>
        /// Form Loaded
        /// </summary>
        /// <param name="sender">Target object</param>
        /// <param name="e">Event handler</param>
        private void SearchDetailLoaded(object sender, RoutedEventArgs e)
        {
            this.pbCommunityName.Focus();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Lets every command routed through this binding run at any time.
            e.CanExecute = true;
        }

        private void CloseSearchDetailView(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void ICloseable.Close()
        {
            Close();
        }
    }
}
