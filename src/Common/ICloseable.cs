namespace Install.Common
{
    /// <summary>
    /// A window that a view model can close
    /// </summary>
    public interface ICloseable
    {
        /// <summary>
        /// Close the window
        /// </summary>
        void Close();
    }
}
