/*
 * Hands out one shared IExecuteConditionChecker per mode. IsDummyMode chooses between the dummy
 * checker and the server checker. Each checker is created on its first Create call and cached in
 * its static property. Flipping IsDummyMode changes which cached instance is returned without
 * discarding the other one. Assigning either property beforehand makes Create return that
 * instance.
 */
namespace Install.Model.ExecuteChecker
{
    using Install.Common.Log;

    /// <summary>
    /// ExecuteConditionCheckerFactory
    /// </summary>
    public static class ExecuteConditionCheckerFactory
    {
        /// <summary>
        /// Gets or sets a value indicating whether IsDummyMode
        /// </summary>
        public static bool IsDummyMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets DummyExecuteConditionChecker
        /// </summary>
        public static DummyExecuteConditionChecker DummyExecuteConditionChecker
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ExecuteConditionChecker
        /// </summary>
        public static ExecuteConditionChecker ExecuteConditionChecker
        {
            get;
            set;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <returns><see cref="IExecuteConditionChecker"/></returns>
        public static IExecuteConditionChecker Create()
        {
            Logger.WriteDebugging("START");
            Logger.WriteDebugging("DummyMode : {0}", IsDummyMode);
            if (IsDummyMode)
            {
                Logger.WriteDebugging("END");
                // Returning the cached instance keeps a ServerIFVersion set by an earlier
                // CheckContentServerAsync available to later callers of Create.
                return DummyExecuteConditionChecker ?? (DummyExecuteConditionChecker = new DummyExecuteConditionChecker());
            }

            Logger.WriteDebugging("END");
            return ExecuteConditionChecker ?? (ExecuteConditionChecker = new ExecuteConditionChecker());
        }
    }
}
