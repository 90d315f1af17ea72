// Stand-in for MahApps.Metro (not served by NuGet here): the window and progress bar that the
// program's XAML and code use, as plain WPF controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A window whose close button can be hidden.
    /// </summary>
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty ShowCloseButtonProperty =
            DependencyProperty.Register(nameof(ShowCloseButton), typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets whether the close button is shown.
        /// </summary>
        public bool ShowCloseButton
        {
            get { return (bool)this.GetValue(ShowCloseButtonProperty); }
            set { this.SetValue(ShowCloseButtonProperty, value); }
        }
    }

    /// <summary>
    /// A progress bar.
    /// </summary>
    public class MetroProgressBar : ProgressBar
    {
    }
}
