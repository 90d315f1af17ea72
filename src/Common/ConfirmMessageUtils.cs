using System.Windows;
using Install.View;

namespace Install.Common
{
    /// <summary>
    /// Shows the confirm messages (ConfirmMessageView)
    /// </summary>
    public static class ConfirmMessageUtils
    {
        /// <summary>
        /// Show a message over the main window
        /// </summary>
        /// <param name="settings">Contents of the message</param>
        /// <returns>true when the confirm button was clicked</returns>
        public static bool? ShowConfirmMessage(ConfirmMessageSettings settings)
        {
            return ShowConfirmMessage(settings, true);
        }

        /// <summary>
        /// Show a message over the main window
        /// </summary>
        /// <param name="settings">Contents of the message</param>
        /// <param name="isShowCloseButton">false hides the close button, so the message is answered with its buttons</param>
        /// <returns>true when the confirm button was clicked</returns>
        public static bool? ShowConfirmMessage(ConfirmMessageSettings settings, bool isShowCloseButton)
        {
            return Show(settings, SwitchPages.MWindow, isShowCloseButton);
        }

        /// <summary>
        /// Show a message over the popup window that is open (or over the main window when none is open)
        /// </summary>
        /// <param name="settings">Contents of the message</param>
        /// <returns>true when the confirm button was clicked</returns>
        public static bool? ShowConfirmMessageOverPopup(ConfirmMessageSettings settings)
        {
            return Show(settings, SwitchPages.CurrentPopup ?? SwitchPages.MWindow, true);
        }

        /// <summary>
        /// Show a message over the main window while it installs: the message has no close button
        /// </summary>
        /// <param name="settings">Contents of the message</param>
        /// <returns>true when the confirm button was clicked</returns>
        public static bool? ShowConfirmMessageEx(ConfirmMessageSettings settings)
        {
            return ShowConfirmMessage(settings, false);
        }

        /// <summary>
        /// Show a message and wait for its answer
        /// </summary>
        /// <param name="settings">Contents of the message</param>
        /// <param name="owner">Window under the message</param>
        /// <param name="isShowCloseButton">false hides the close button</param>
        /// <returns>true when the confirm button was clicked</returns>
        private static bool? Show(ConfirmMessageSettings settings, Window owner, bool isShowCloseButton)
        {
            var confirmMessage = new ConfirmMessageView(settings);
            if (owner != null && owner.IsLoaded)
            {
                confirmMessage.Owner = owner;
            }

            confirmMessage.ShowCloseButton = isShowCloseButton;
            confirmMessage.ShowDialog();
            return confirmMessage.MessageResult;
        }
    }
}
