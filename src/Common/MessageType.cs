namespace Install.Common
{
    /// <summary>
    /// Kind of a confirm message: its buttons and its icon
    /// </summary>
    public enum MessageType
    {
        Error,
        WarningError,
        YesNo,
        RetryCancel,
        Warning,
        ConfirmRestart,
        WarningCancel,
        Cancel,
        Information,
        SharedPrinter,
    }
}
