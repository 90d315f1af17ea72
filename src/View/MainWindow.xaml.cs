using System.ComponentModel;
using Install.Common;
using Install.Common.Log;
using Install.ViewModel;
using MahApps.Metro.Controls;

namespace Install.View
{
    /// <summary>
    /// MainWindow.xaml interaction logic: the frame of the wizard, its steps and its Back/Next buttons.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.FlowDirection = CultureService.SettingFlowDirection();
        }

        /// <summary>
        /// Gets or sets the view model of the wizard
        /// </summary>
        public MainWindowViewModel ViewModel { get; set; }

        /// <summary>
        /// Asks before the wizard is closed, unless the setup has finished.
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">CancelEventArgs</param>
        private void MainWindowClosing(object sender, CancelEventArgs e)
        {
            Logger.WriteDebugging("START");
            if (this.ViewModel == null || this.ViewModel.IsFinishSetup)
            {
                Logger.WriteDebugging("END");
                return;
            }

            bool? result = ConfirmMessageUtils.ShowConfirmMessage(new ConfirmMessageSettings
            {
                MessageType = MessageType.YesNo,
                MessageHeader = Properties.Resources.UI_CONFIRM_TITLE,
                MessageContent = Properties.Resources.MSG_CONFIRM_TO_EXIT_APP
            });

            // Only Yes closes the wizard; No or a dialog closed another way keeps it open.
            e.Cancel = result != true;
            Logger.WriteDebugging("Check value : {0}", e.Cancel);
            Logger.WriteDebugging("END");
        }
    }
}
