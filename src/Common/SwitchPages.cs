using System;
using System.Windows;
using System.Windows.Controls;
using Install.View;

namespace Install.Common
{
    /// <summary>
    /// Shows the pages in the main window and the popup windows over it
    /// </summary>
    public static class SwitchPages
    {
        /// <summary>
        /// Gets or sets the main window (set when the application starts)
        /// </summary>
        public static MainWindow MWindow { get; set; }

        /// <summary>
        /// Gets or sets the popup window that is open over the main window (null when none is open)
        /// </summary>
        public static Window CurrentPopup { get; set; }

        /// <summary>
        /// Gets the name of the temporary folder of this run
        /// </summary>
        public static Guid GuidFolder { get; } = Guid.NewGuid();

        /// <summary>
        /// Show a page in the main window
        /// </summary>
        /// <param name="page">Page to show</param>
        public static void NavigatePage(Page page)
        {
            MWindow.MainFrame.Navigate(page);
        }

        /// <summary>
        /// Show a popup window over the main window, without waiting for it
        /// </summary>
        /// <param name="window">Window to show</param>
        public static void ShowWindow(Window window)
        {
            var previousPopup = OpenPopup(window);
            window.Closed += (sender, e) => ClosePopup(previousPopup);
            window.Show();
        }

        /// <summary>
        /// Show a popup window over the main window and wait until it is closed
        /// </summary>
        /// <param name="window">Window to show</param>
        /// <returns>Dialog result of the window</returns>
        public static bool? ShowWindowDialog(Window window)
        {
            var previousPopup = OpenPopup(window);
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                ClosePopup(previousPopup);
            }
        }

        /// <summary>
        /// Make a window the current popup, owned by the window under it
        /// </summary>
        /// <param name="window">Window to show</param>
        /// <returns>The popup that was open before</returns>
        private static Window OpenPopup(Window window)
        {
            var previousPopup = CurrentPopup;
            Window owner = previousPopup ?? MWindow;
            if (owner != null && owner != window && PresentationSource.FromVisual(owner) != null)
            {
                window.Owner = owner;
            }

            CurrentPopup = window;
            return previousPopup;
        }

        /// <summary>
        /// Give the focus back to the window under a closed popup
        /// </summary>
        /// <param name="previousPopup">The popup that was open before</param>
        private static void ClosePopup(Window previousPopup)
        {
            CurrentPopup = previousPopup;
            if (previousPopup == null && MWindow != null)
            {
                MWindow.Focusable = true;
                MWindow.IsTabStop = true;
            }
        }
    }
}
