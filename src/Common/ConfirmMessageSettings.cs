namespace Install.Common
{
    /// <summary>
    /// Contents of a confirm message (ConfirmMessageView)
    /// </summary>
    public class ConfirmMessageSettings
    {
        /// <summary>
        /// Gets or sets the kind of the message: its buttons and its icon
        /// </summary>
        public MessageType MessageType { get; set; }

        /// <summary>
        /// Gets or sets the title
        /// </summary>
        public string MessageHeader { get; set; }

        /// <summary>
        /// Gets or sets the message
        /// </summary>
        public string MessageContent { get; set; }

        /// <summary>
        /// Gets or sets the error detail shown below the message
        /// </summary>
        public string MessageError { get; set; }

        /// <summary>
        /// Gets or sets whether the confirm button shows a wait cursor before the message closes
        /// </summary>
        public bool WaitClose { get; set; }
    }
}
