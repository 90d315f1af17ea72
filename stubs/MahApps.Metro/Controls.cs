// Stand-in for MahApps.Metro (not served by NuGet here): the window and progress bar that the
// program's XAML and code use, as plain WPF controls.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A window whose close button can be hidden.
    /// </summary>
    public class MetroWindow : Window
    {
        private const int GwlStyle = -16;
        private const int WsSysMenu = 0x80000;

        public static readonly DependencyProperty ShowCloseButtonProperty =
            DependencyProperty.Register(nameof(ShowCloseButton), typeof(bool), typeof(MetroWindow), new PropertyMetadata(true, (d, e) => ((MetroWindow)d).ApplyCloseButton()));

        /// <summary>
        /// Gets or sets whether the close button is shown.
        /// </summary>
        public bool ShowCloseButton
        {
            get { return (bool)this.GetValue(ShowCloseButtonProperty); }
            set { this.SetValue(ShowCloseButtonProperty, value); }
        }

        /// <inheritdoc />
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.ApplyCloseButton();
        }

        /// <summary>
        /// Shows or hides the close button of the title bar (with the system menu that holds it).
        /// </summary>
        private void ApplyCloseButton()
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }

            int style = GetWindowLong(handle, GwlStyle);
            SetWindowLong(handle, GwlStyle, this.ShowCloseButton ? style | WsSysMenu : style & ~WsSysMenu);
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }

    /// <summary>
    /// A progress bar.
    /// </summary>
    public class MetroProgressBar : ProgressBar
    {
    }
}
