namespace Install.ViewModel.Command
{
    using System;
    using System.Diagnostics;
    using System.Windows.Input;

    using Install.Common.Log;

    /// <summary>
    /// This class is used to handle click event for all control
    /// </summary>
    /// <typeparam name="T">Using type dynamic</typeparam>
    public class RelayCommand<T> : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Fires when a control receives a OnCanExecuteChanged event 
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers go to CommandManager.RequerySuggested, so WPF re-queries CanExecute on
            // input and focus changes without a manual raise.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion
        #region Private variable

        private readonly Predicate<T> canExecute;
        private readonly Action<T> execute;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand{T}"/> class.
        /// </summary>
        /// <param name="canExecuteEx">Is can excute button</param>
        /// <param name="executeEx">Is excute button</param>
        public RelayCommand(Predicate<T> canExecuteEx, Action<T> executeEx)
        {
            // An execute action is required. A null canExecute means the command is always
            // enabled.
            if (executeEx == null)
            {
                throw new ArgumentNullException("executeEx");
            }

            this.canExecute = canExecuteEx;
            this.execute = executeEx;
        }

        #endregion
        #region Public method

        /// <summary>
        /// Call CanExecute event
        /// </summary>
        /// <param name="parameter">This parameter use first to check CanExecute event is working</param>
        /// <returns>True if the command can execute, false otherwise</returns>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // The cast throws InvalidCastException for a parameter of another type, and
            // NullReferenceException for null when T is a value type.
            return this.canExecute == null || this.canExecute((T)parameter);
        }

        /// <summary>
        /// In this method, we was call on Execute event
        /// </summary>
        /// <param name="parameter">This parameter invoke action</param>
        public void Execute(object parameter)
        {
            // The same cast rules apply as for CanExecute.
            this.execute((T)parameter);
        }

        #endregion
    }
}
