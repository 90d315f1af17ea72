namespace Install.Model.ModuleManager
{
    using Common.Log;
    using DeviceManager;
    using Properties;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// This is the dummy installer: nothing is run, every module ends installed.
    /// </summary>
    public class DummyInstaller : IInstaller
    {
        /// <summary>
        /// Dummy exit code: always success
        /// </summary>
        /// <returns>0</returns>
        public int GetExitCodeInstall()
        {
            return 0;
        }

        /// <summary>
        /// Dummy install: the module shows installing for a second, then installed.
        /// </summary>
        /// <param name="software">install software</param>
        /// <param name="listLocalPrinter">local printer list</param>
        /// <returns>Task</returns>
        public async Task InstallPackageAsync(ModuleConfig software, List<LocalPrinter> listLocalPrinter)
        {
            Logger.WriteDebugging(Common.Def.START);
            if (software == null)
            {
                Logger.WriteDebugging(Common.Def.END);
                return;
            }

            software.InstallStatus = InstallStatus.Installing;
            software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_INSTALLING;
            await Task.Delay(1000).ConfigureAwait(false);
            software.InstallStatus = InstallStatus.Successful;
            software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_INSTALLED;
            Logger.WriteDebugging("Module : {0} have status install : {1}", software.ModuleName, software.InstallStatus);
            Logger.WriteDebugging(Common.Def.END);
        }
    }
}
