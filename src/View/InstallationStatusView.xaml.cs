using Install.Common;
using Install.Model;
using Install.ViewModel;
using MahApps.Metro.Controls;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using InstallCommon = Install.Common.Constants;

namespace Install.View
{
    /// <summary>
    /// InstallationStatusView.xaml interaction logic
    /// </summary>
    public partial class InstallationStatusView : BasePage
    {
        public InstallationStatusView(Collection<ModuleConfig> lstModule,string pageName)
        {
            InitializeComponent();
            this.FlowDirection = CultureService.SettingFlowDirection();
            ViewName = pageName;
            ViewModel = new InstallationStatusViewModel(lstModule);
            DataContext = ViewModel;
            // Lets the view model move keyboard focus to btnFocus without holding a reference to
            // the control.
            ViewModel.FocusAction = new System.Action(() => btnFocus.Focus());
        }

        /// <summary>
        /// Gets or sets the view model of the page
        /// </summary>
        public InstallationStatusViewModel ViewModel { get; set; }

        /// <summary>
        /// Installation status page load event
        /// </summary>
        /// <param name="sender">instance sender</param>
        /// <param name="e">EventArgs</param>
        private async void InstallationStatusViewLoaded(object sender, RoutedEventArgs e)
        {
            // Runs only once; if the page is loaded again after navigation, the download and
            // install are not started a second time.
            Loaded -= InstallationStatusViewLoaded;
            // ConfigureAwait(false) means anything after this await may run off the UI thread, so
            // no control may be touched here.
            await ViewModel.DownloadAndInstallAsync().ConfigureAwait(false);
        }
    }
}
