namespace Install.ViewModel.Command
{
    using System;
    using System.Diagnostics;
    using System.Windows.Input;

    using Install.Common.Log;

    /// <summary>
    /// Class realizes the click event happening by control
    /// </summary>
    /// <typeparam name="T">Generic type</typeparam>
    public class UndoRelayCommand<T> : ICommand
    {
        #region Init data Member

        /// <summary>
        /// The predicate can execute
        /// </summary>
        private readonly Predicate<T> canExecute;

        /// <summary>
        /// The action execute
        /// </summary>
        private readonly Action<T> execute;
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRelayCommand{T}"/> class.
        /// </summary>
        /// <param name="canExecuteEx">Is can excute button</param>
        /// <param name="executeEx">Is excute button</param>
        public UndoRelayCommand(Predicate<T> canExecuteEx, Action<T> executeEx)
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // Unlike RelayCommand, both delegates may be null here.
            this.canExecute = canExecuteEx;
            this.execute = executeEx;
            Logger.WriteDebugging(LogMessageConstants.END);
        }
        #endregion
        #region ICommand Members

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Determines whether this instance can excute the specified parameter.
        /// </summary>
        /// <param name="parameter">Parameter of Command</param>
        /// <returns>True if this instance can excute the specified parameter, false otherwise</returns>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // canExecute runs twice per query, once for this log line and once for the return
            // value.
            Logger.WriteDebugging("Check value : {0}", this.canExecute == null || parameter == null || this.canExecute((T)parameter));
            Logger.WriteDebugging(LogMessageConstants.END);
            // A null parameter enables the command without calling the predicate.
            return this.canExecute == null || parameter == null || this.canExecute((T)parameter);
        }

        /// <summary>
        /// Execute command event.
        /// </summary>
        /// <param name="parameter">The action's parameter</param>
        public void Execute(object parameter)
        {
            Logger.WriteDebugging(LogMessageConstants.START);
            // With no execute action, Execute does nothing.
            if (this.execute != null)
            {
                this.execute((T)parameter);
            }

            Logger.WriteDebugging(LogMessageConstants.END);
        }

        #endregion
    }
}
