/*
 * Shows a draggable progress window that, once loaded, starts the view model's server access
 * operation without waiting for it. Every close asks the view model to cancel progress, while
 * progressBar_Closing keeps the window open whenever AutoEventCancel is set. Alt+F4 on an enabled
 * window awaits the view model's cancel routine.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Install.Common;
using Install.Common.Log;
using Install.ViewModel;
using MahApps.Metro.Controls;

namespace Install.View
{
    /// <summary>
    /// ProgressBarView.xaml
    /// </summary>
    public partial class ProgressBarView : MetroWindow, ICloseable
    {
        public ProgressBarView()
        {
            InitializeComponent();
            FlowDirection = CultureService.SettingFlowDirection();

            this.ViewModel = new ProgressBarViewModel();

            this.Loaded += new RoutedEventHandler(ServerAccessExecutable_Loaded);

            DataContext = ViewModel;

            if (ViewModel.CloseAction == null)
            {
                // Used only when the view model has not supplied its own close action.
                ViewModel.CloseAction = () => { this.Close(); };
            }

            MouseLeftButtonDown += (sender, e) => { DragMove(); };

            Closing += (s, e) => { this.ViewModel.CancelProgress(); };
        }

        public ProgressBarViewModel ViewModel { get; set; }

        /// <summary>
        /// Server access Executable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerAccessExecutable_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means the operation starts at most once, even if Loaded is
            // raised again.
            this.Loaded -= new RoutedEventHandler(ServerAccessExecutable_Loaded);
            // The returned task is not awaited, so the handler returns at once while the operation
            // runs.
            this.ViewModel.ServerAccessExecutable().ConfigureAwait(false);
        }

        private async void progressBarPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as Key.System with F4 in SystemKey; a disabled window ignores it.
            if ((e.Key == Key.System) && (e.SystemKey == Key.F4) && IsEnabled)
            {
                await this.ViewModel.OnCancel().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Close Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void progressBar_Closing(object sender, CancelEventArgs e)
        {
            if (this.ViewModel.AutoEventCancel != null)
            {
                // Cancelling keeps the window open while AutoEventCancel is non-null, even though
                // the constructor's Closing handler still calls CancelProgress on this attempt.
                e.Cancel = true;
            }
        }

        void ICloseable.Close()
        {
            Close();
        }
    }
}
