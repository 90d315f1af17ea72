using System.Windows;
using System.Windows.Controls;
using Install.Common.Log;

namespace Install.Common
{
    /// <summary>
    /// Base of the pages of the wizard
    /// </summary>
    public class BasePage : Page
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasePage"/> class.
        /// </summary>
        public BasePage()
        {
            this.Loaded += this.BasePageLoaded;
        }

        /// <summary>
        /// Gets or sets the name of the view, sent to the analytics when the page is shown
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// Send the view to the analytics when the page is shown
        /// </summary>
        /// <param name="sender">Instance sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void BasePageLoaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.ViewName))
            {
                Logger.WriteGASendView(this.ViewName);
            }
        }
    }
}
