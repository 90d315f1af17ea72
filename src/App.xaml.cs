using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using Install.Common;
using Install.Common.Log;
using Install.View;
using Install.ViewModel;

namespace Install
{
    /// <summary>
    /// Interaction logic for App.xaml: the start of the setup wizard.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Name of the mutex that tells a second copy of the wizard that one is already running.
        /// </summary>
        private const string SingleInstanceMutexName = "Install.SetupWizard.SingleInstance";

        /// <summary>
        /// Held for the life of the process, so the mutex stays owned while the wizard runs.
        /// </summary>
        private static Mutex singleInstanceMutex;

        /// <summary>
        /// Sets the culture, refuses a second copy, then opens the main window on the licence page.
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">StartupEventArgs</param>
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            // Every view reads the culture for its flow direction, and every text for its language.
            CultureService.CurrentCulture.Culture = CultureInfo.CurrentUICulture.Name;
            Logger.WriteDebugging("START");

            singleInstanceMutex = new Mutex(true, SingleInstanceMutexName, out bool createdNew);
            if (!createdNew)
            {
                ConfirmMessageUtils.ShowConfirmMessage(new ConfirmMessageSettings
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Install.Properties.Resources.UI_ERROR_TITLE,
                    MessageContent = Install.Properties.Resources.MSG_MULTIPLE_STARTUP
                });
                Logger.WriteDebugging("END");
                this.Shutdown();
                return;
            }

            // The window is known to SwitchPages before its view model is made, because the view
            // model navigates its frame to the licence page at once.
            MainWindow mainWindow = new MainWindow();
            SwitchPages.MWindow = mainWindow;
            mainWindow.ViewModel = new MainWindowViewModel();
            mainWindow.DataContext = mainWindow.ViewModel;
            this.MainWindow = mainWindow;
            mainWindow.Show();
            Logger.WriteDebugging("END");
        }
    }
}
