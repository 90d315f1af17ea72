using MahApps.Metro.Controls;

namespace Install.View
{
    /// <summary>
    /// Base of the pop-up windows of the wizard: a MetroWindow that carries the name of its pop-up.
    /// </summary>
    public class BaseWindow : MetroWindow
    {
        /// <summary>
        /// Gets or sets the name of the pop-up (for example "SEARCH_DETAILS")
        /// </summary>
        public string PopUpWindowName { get; set; }
    }
}
