using System.Windows;
using Install.Common.Log;
using MahApps.Metro.Controls;

namespace Install.View
{
    /// <summary>
    /// Base of the pop-up windows of the wizard: a MetroWindow that carries the name of its pop-up.
    /// </summary>
    public class BaseWindow : MetroWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseWindow"/> class.
        /// </summary>
        public BaseWindow()
        {
            this.Loaded += this.BaseWindowLoaded;
        }

        /// <summary>
        /// Gets or sets the name of the pop-up (for example "SEARCH_DETAILS"), sent to the analytics
        /// when the pop-up is shown
        /// </summary>
        public string PopUpWindowName { get; set; }

        /// <summary>
        /// Send the pop-up to the analytics when it is shown, as BasePage does for the pages
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void BaseWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.PopUpWindowName))
            {
                Logger.WriteGASendView(this.PopUpWindowName);
            }
        }
    }
}
