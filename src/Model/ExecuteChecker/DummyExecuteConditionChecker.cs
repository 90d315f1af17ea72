/*
 * Supplies the condition checker used in dummy mode. CheckContentServerAsync fills ServerIFVersion
 * from DummyContentDataStorage instead of the server. EqualsSupportVersion compares a version's
 * major number with the configured SupportedMajorVersion. ServerIFVersion stays null until the
 * check has run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Install.Common.Log;
using Install.Model.ContentDataStorage;
using Install.Properties;

namespace Install.Model.ExecuteChecker
{
    /// <summary>
    /// DummyExecuteConditionChecker
    /// </summary>
    public class DummyExecuteConditionChecker : IExecuteConditionChecker
    {
        /// <summary>
        /// Gets or sets ServerIFVersion
        /// </summary>
        public Version ServerIFVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Server Processing. /check.ver　check file download.
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>task</returns>
        public async Task CheckContentServerAsync(CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            // No exception is caught here, unlike the server checker. A failure from the dummy
            // storage reaches the awaiting caller, and ServerIFVersion keeps its previous value
            // because the assignment never happens.
            this.ServerIFVersion = await new DummyContentDataStorage().LoadContentVersion(cancellationToken).ConfigureAwait(true);
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// EqualsSupportVersion
        /// </summary>
        /// <param name="version">version</param>
        /// <returns>bool</returns>
        public bool EqualsSupportVersion(Version version)
        {
            Logger.WriteDebugging("START");

            // Only Major is compared, so 2.0 and 2.9 both pass when the supported major is 2; a
            // null version is always unsupported.
            if (version != null && version.Major == Settings.Default.SupportedMajorVersion)
            {
                Logger.WriteDebugging("Check value : {0}", true);
                Logger.WriteDebugging("END");
                return true;
            }

            Logger.WriteDebugging("Check value : {0}", false);
            Logger.WriteDebugging("END");
            return false;
        }
    }
}
