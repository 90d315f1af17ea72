/*
 * Reads the content version from the server through ServerContentDataStorage and tests versions
 * against the supported major version. CheckContentServerAsync stores the result in
 * ServerIFVersion. Any exception from loading is logged and replaced by a null version, so the
 * caller sees a failure only as that null. EqualsSupportVersion returns false for null, so a
 * failed check gives an unsupported verdict when the stored version is passed to it.
 */
namespace Install.Model.ExecuteChecker
{
    using System;
    using Version = Install.Model.Version;
    using System.Threading;
    using System.Threading.Tasks;

    using Install.Common.Log;
    using Install.Model.ContentDataStorage;
    using Install.Properties;

    /// <summary>
    /// ExecuteConditionChecker
    /// </summary>
    public class ExecuteConditionChecker : IExecuteConditionChecker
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
            IContentDataStorage contentDataStorage = new ServerContentDataStorage();
            try
            {
                // ConfigureAwait(true) resumes on the captured synchronization context, if there
                // is one, before ServerIFVersion is assigned.
                this.ServerIFVersion = await contentDataStorage.LoadContentVersion(cancellationToken).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
                // A cancellation thrown by the load is also an Exception, so it too ends here and
                // leaves the version null rather than propagating.
                this.ServerIFVersion = null;
            }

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
