/*
 * Shows a confirmation or message dialog and records which button the user pressed in
 * MessageResult, so the caller can read it after the window closes. The constructor applies the
 * culture's flow direction, binds the window to itself and makes it draggable. It then passes the
 * settings through SettingConfirmMessage and DefineMessageConfirm, which fill in the title, text,
 * icon and button captions per MessageType. On Confirm, the dialog can pause with a wait cursor
 * before closing and then return focus to any popup that is still open.
 */
using Install.Common;
using MahApps.Metro.Controls;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Install.View
{
    /// <summary>
    /// ConfirmMessageView.xaml interaction logic
    /// </summary>
    public partial class ConfirmMessageView : MetroWindow
    {
        /// <summary>
        /// To check click button when Confirm error
        /// </summary>
        private bool waitCloseDialog = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmMessageView"/> class.
        /// </summary>
        /// <param name="settings">Settings to Confirm.</param>
        public ConfirmMessageView(ConfirmMessageSettings settings)
        {
            // InitializeComponent must run first, because every later step writes to named XAML
            // elements such as tbTitle, btnConfirm and imgIcon.
            InitializeComponent();

            this.FlowDirection = CultureService.SettingFlowDirection();
            // Binding to the window itself lets the XAML bind straight to this class's properties.
            DataContext = this;
            // Pressing the left mouse button anywhere that is not handled by a child control
            // starts a window drag.
            MouseLeftButtonDown += (sender, e) => this.DragMove();

            // With null settings the window keeps its XAML defaults for text, icon and buttons.
            if (settings != null)
            {
                SettingConfirmMessage(settings);
            }

            // When no main window is registered, there is nothing to position against, so the
            // dialog is centered on the screen.
            if (Common.SwitchPages.MWindow == null)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        /// <summary>
        /// Gets or sets messageResult
        /// </summary>
        public bool MessageResult { get; set; }

        /// <summary>
        /// Click Button Confirm
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ClickButtonConfirm(object sender, RoutedEventArgs e)
        {
            try
            {
                // This flag can only be true for RetryCancel, ConfirmRestart or WarningCancel, and
                // only when the settings asked for WaitClose.
                if (waitCloseDialog)
                {
                    Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
                    // The click handler runs on the UI thread, so this blocks the UI for half a
                    // second with the wait cursor showing, before the dialog closes.
                    Thread.Sleep(500);
                }

                // The result is set before Close so that code waiting for the dialog to close
                // reads the final value.
                MessageResult = true;
                this.Close();
                // This runs after Close, and the focus change itself is queued on the dispatcher,
                // so it happens after closing has finished.
                this.ChangeFocusOnMWindow();
            }
            catch (Exception ex)
            {
                // Any exception from closing or refocusing is logged by its HResult and does not
                // leave the click handler.
                Common.Log.Logger.WriteError(true, ex.HResult.ToString(CultureInfo.InvariantCulture), "Check value null");
            }
        }

        /// <summary>
        /// Focus on MWindow after closed popup
        /// </summary>
        private void ChangeFocusOnMWindow()
        {
            // BeginInvoke queues the work rather than running it inline, so focus is moved only
            // after the current dispatcher work, including the close, has finished.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                //Disabled MWindow when popup is still opening
                if (Common.SwitchPages.CurrentPopup != null)
                {
                    // If another popup is still registered as current, it takes focus, and the
                    // main window is removed from focus and tab navigation so input stays with the
                    // popup.
                    Common.SwitchPages.CurrentPopup.Focus();
                    Common.SwitchPages.CurrentPopup.Focusable = true;
                    Common.SwitchPages.MWindow.Focusable = false;
                    Common.SwitchPages.MWindow.IsTabStop = false;
                }
            }));
        }

        /// <summary>
        /// Click Button Cancel
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ClickButtonCancel(object sender, RoutedEventArgs e)
        {
            // Cancel closes at once: it never waits and never moves focus to another popup.
            MessageResult = false;
            this.Close();
        }

        /// <summary>
        /// SettingConfirmMessage
        /// </summary>
        /// <param name="settings">Settings to Confirm.</param>
        private void SettingConfirmMessage(ConfirmMessageSettings settings)
        {
            tbTitle.Text = settings.MessageHeader;
            string messages = settings.MessageContent;
            // When error text is present, it is added after a blank line. For example, content
            // "Install failed" and error "Code 5" become "Install failed\n\nCode 5".
            if (!string.IsNullOrEmpty(settings.MessageError))
            {
                messages = settings.MessageContent + "\n\n" + settings.MessageError;
            }

            // These are pack URIs for images inside the Install assembly. All three are built on
            // every call, and DefineMessageConfirm picks one per message type.
            Uri iconUriInfo = new Uri("pack://application:,,,/Install;component/Resource/MsgInformation.png");
            Uri iconUriWarning = new Uri("pack://application:,,,/Install;component/Resource/MsgWarning.png");
            Uri iconUriError = new Uri("pack://application:,,,/Install;component/Resource/MsgError.png");

            tbMessageContent.Text = messages;
            DefineMessageConfirm(iconUriInfo, iconUriWarning, iconUriError, settings);
        }

        /// <summary>
        /// DefineMessageConfirm
        /// </summary>
        /// <param name="uriIconInfo">UriIconInfo</param>
        /// <param name="uriIconWarning">UriIconWarning</param>
        /// <param name="uriIconError">UriIconError</param>
        /// <param name="settings">Settings to Confirm.</param>
        private void DefineMessageConfirm(Uri uriIconInfo, Uri uriIconWarning, Uri uriIconError, ConfirmMessageSettings settings)
        {
            // Error, WarningError, Cancel and SharedPrinter hide Cancel and leave a single OK
            // button. YesNo and the default case set no icon, so the XAML state of imgIcon
            // applies.
            switch (settings.MessageType)
            {
                case MessageType.Error:

                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_OK;
                    btnCancel.Visibility = Visibility.Collapsed;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconError);
                    break;

                case MessageType.WarningError:

                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_OK;
                    btnCancel.Visibility = Visibility.Collapsed;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconWarning);
                    break;

                case MessageType.YesNo:

                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_YES;
                    btnCancel.Content = Properties.Resources.UI_CONFIRM_NO;
                    break;

                case MessageType.RetryCancel:

                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_RETRY;
                    btnCancel.Content = Properties.Resources.UI_PROCESSING_CANCEL;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconInfo);
                    this.waitCloseDialog = settings.WaitClose;
                    break;

                case MessageType.Warning:

                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_YES;
                    btnCancel.Content = Properties.Resources.UI_CONFIRM_NO;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconWarning);
                    break;

                // The captions are swapped here: Cancel reads "reboot now" and Confirm reads
                // "reboot later". A true MessageResult therefore means later, and false means now.
                case MessageType.ConfirmRestart:

                    btnCancel.Content = Properties.Resources.UI_COMPLETE_REBOOT_NOW;
                    btnConfirm.Content = Properties.Resources.UI_COMPLETE_REBOOT_LATER;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconInfo);
                    this.waitCloseDialog = settings.WaitClose;
                    break;

                case MessageType.WarningCancel:
                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_OK;
                    btnCancel.Content = Properties.Resources.UI_CONFIRM_NO;
                    // Only this case and the visible-by-default state make Cancel show, because no
                    // case here collapses it for this type.
                    btnCancel.Visibility = Visibility.Visible;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconInfo);
                    this.waitCloseDialog = settings.WaitClose;
                    break;

                case MessageType.Cancel:

                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_OK;
                    btnCancel.Visibility = Visibility.Collapsed;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconWarning);
                    break;

                case MessageType.Information:
                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_YES;
                    btnCancel.Content = Properties.Resources.UI_CONFIRM_NO;
                    imgIcon.Visibility = Visibility.Visible;
                    imgIcon.Source = this.GetIcon(uriIconInfo);
                    break;
                case MessageType.SharedPrinter:
                    DrawMessageSharedPrinter(uriIconWarning);
                    break;
                default:
                    btnConfirm.Content = Properties.Resources.UI_CONFIRM_YES;
                    break;
            }
        }

        /// <summary>
        /// Shared-printer messages get a fixed 370-unit text width with wrapping, and the window's
        /// minimum width is set to match, so long text wraps instead of widening the window.
        /// </summary>
        private void DrawMessageSharedPrinter(Uri uriIconWarning)
        {
            this.ConfirmMessage.MinWidth = 370;
            this.tbMessageContent.Width = 370;
            this.tbMessageContent.TextWrapping = TextWrapping.Wrap;
            this.btnConfirm.Content = Properties.Resources.UI_CONFIRM_OK;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.imgIcon.Visibility = Visibility.Visible;
            this.imgIcon.Source = this.GetIcon(uriIconWarning);
        }

        /// <summary>
        /// GetIcon
        /// </summary>
        /// <param name="uri">Uri to Icon.</param>
        /// <returns>return BitmapImage</returns>
        private BitmapImage GetIcon(Uri uri)
        {
            BitmapImage bitMapImage = new BitmapImage();
            bitMapImage.BeginInit();
            // The image loads from a fresh Uri built from the absolute form of the input.
            bitMapImage.UriSource = new Uri(uri.AbsoluteUri);
            bitMapImage.EndInit();
            // Freezing makes the bitmap read-only, so it can be shared across threads and cannot
            // be changed afterwards.
            bitMapImage.Freeze();
            return bitMapImage;
        }
    }
}
