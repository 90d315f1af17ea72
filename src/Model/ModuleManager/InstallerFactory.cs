using Install.Common.Log;
using System;

namespace Install.Model.ModuleManager
{
    /// <summary>
    /// This is a factory class use for create an installer need for installing each module
    /// </summary>
    public static class InstallerFactory
    {
        /// <summary>
        /// Indicates whether the required installer is in Dummy Mode
        /// </summary>
        public static bool IsDummyMode { get; set; }

        /// <summary>
        /// This is property use for evaluating install type through each module instead of using Config
        /// </summary>
        public static string InstallResultType { get; set; }

        /// <summary>
        /// Create an installer follow InstallResultType
        /// </summary>
        /// <returns>IInstaller</returns>
        public static IInstaller Create()
        {
            Logger.WriteDebugging(Common.Def.START);
            Logger.WriteDebugging("DummyMode : {0}", IsDummyMode);
            if (IsDummyMode)
            {
                Logger.WriteDebugging(Common.Def.END);
                return new DummyInstaller();
            }

            // Throws if InstallResultType is null and dummy mode is off; callers must set it
            // first.
            if (!IsDummyMode && InstallResultType.Equals("MSI", StringComparison.CurrentCultureIgnoreCase))
            {
                Logger.WriteDebugging(Common.Def.END);
                return new MSIInstaller();
            }

            // Callers that use the result without a check will fail on an unknown result type.
            return null;
        }
    }
}
