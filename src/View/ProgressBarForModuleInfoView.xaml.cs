/*
 * Shows a draggable progress window while its view model gathers module and driver information for
 * two printer lists, then hands the resulting collection back to the caller. The constructor makes
 * the view model the data context and gives it a default way to close the window. It also makes
 * every close cancel the view model's progress. GetModuleInfoAsync logs around
 * GetListModuleDriver, which passes both printer lists to the view model. Alt+F4 first asks the
 * view model to cancel driver discovery, and the Closing handler then cancels progress.
 */
using Install.Common;
using Install.ViewModel;
using MahApps.Metro.Controls;
using System.Collections.ObjectModel;
using Install.Common.Log;
using System;
using System.Windows;
using System.Threading.Tasks;
using Install.Model;

namespace Install.View
{
    /// <summary>
    /// ProgressBarForModuleInfoView.xaml 
    /// </summary>
    public partial class ProgressBarForModuleInfoView : MetroWindow, ICloseable
    {
        public ProgressBarForModuleInfoView()
        {
            InitializeComponent();

            this.FlowDirection = CultureService.SettingFlowDirection();

            ViewModel = new ProgressBarForModuleInfoViewModel();
            DataContext = ViewModel;

            // A view model that already supplies its own CloseAction keeps it; otherwise the view
            // model closes this window through the action set here.
            if (ViewModel.CloseAction == null)
            {
                ViewModel.CloseAction = () => { this.Close(); };
            }

            MouseLeftButtonDown += (sender, e) => { DragMove(); };
            // Runs on every close, whatever starts it, including CloseAction and ICloseable.Close.
            Closing += (s, e) => { ViewModel.CancelProgress(); };
        }

        public ProgressBarForModuleInfoViewModel ViewModel { get; set; }

        public async Task<Collection<ModuleDriverSWListener>> GetModuleInfoAsync(ObservableCollection<Printer> printerSearch, ObservableCollection<Printer> printerManual)
        {
            Logger.WriteDebugging("START");

            // Starts as an empty collection, so a caught exception thrown before the assignment
            // below leaves the caller with zero modules rather than null.
            Collection<ModuleDriverSWListener> listModules = new Collection<ModuleDriverSWListener>();
            try
            {
                // ConfigureAwait(false) lets the rest of this method resume on a pool thread, so
                // the code after it only logs and returns.
                listModules = await GetListModuleDriver(printerSearch, printerManual).ConfigureAwait(false);

                if (listModules != null)
                {
                    Logger.WriteDebugging("ListModuleDriverSWListener : {0}", listModules.Count);
                }
                else
                {
                    // A null returned by the view model is logged here and still returned as null.
                    Logger.WriteDebugging("Check value null");
                }
            }
            catch (Exception ex) when (ex is DivideByZeroException || ex is NullReferenceException || ex is TaskCanceledException)
            {
                // Only these three exception types are logged and swallowed; any other exception
                // propagates to the caller.
                Logger.WriteError(ex, false);
            }

            Logger.WriteDebugging("END");

            return listModules;
        }

        private async Task<Collection<ModuleDriverSWListener>> GetListModuleDriver(ObservableCollection<Printer> printerSearch, ObservableCollection<Printer> printerManual)
        {
            Collection<ModuleDriverSWListener> listModuleDriver = new Collection<ModuleDriverSWListener>();
            if (ViewModel != null)
            {
                listModuleDriver = await ViewModel.GetModuleInfoAsync(printerSearch, printerManual).ConfigureAwait(false);
            }

            return listModuleDriver;
        }

        private void ProgressBarModulePreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // this matches Alt+F4.
            if ((e.Key == System.Windows.Input.Key.System) && (e.SystemKey == System.Windows.Input.Key.F4))
            {
                ViewModel.CancelDiscoveryDriver();
            }
        }

        void ICloseable.Close()
        {
            Close();
        }
    }
}
