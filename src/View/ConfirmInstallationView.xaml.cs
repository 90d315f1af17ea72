using Install.Common;
using Install.Model;
using Install.ViewModel;
using System.Collections.ObjectModel;

namespace Install.View
{
    /// <summary>
    /// ConfirmInstallationView.xaml interaction logic: the modules chosen for install, before the install starts.
    /// </summary>
    public partial class ConfirmInstallationView : BasePage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmInstallationView"/> class.
        /// </summary>
        /// <param name="listModuleDriverSWListener">The printers with their modules</param>
        /// <param name="pageName">Name of the page</param>
        public ConfirmInstallationView(Collection<ModuleDriverSWListener> listModuleDriverSWListener, string pageName)
        {
            InitializeComponent();
            this.FlowDirection = CultureService.SettingFlowDirection();
            ViewName = pageName;
            ViewModel = new ConfirmInstallationViewModel(listModuleDriverSWListener);
            DataContext = ViewModel;
        }

        /// <summary>
        /// Gets or sets the view model of the page
        /// </summary>
        public ConfirmInstallationViewModel ViewModel { get; set; }
    }
}
