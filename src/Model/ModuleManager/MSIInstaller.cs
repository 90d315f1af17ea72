/*
 * Installs one downloaded module package by running an installer program as a separate process and
 * recording the outcome on the module. InstallPackageAsync checks that the downloaded file exists,
 * marks the module Installing, and builds the command from the local printer list. An extractor
 * chosen by the module's ExtractType then unpacks the package. The installer runs on a thread-pool
 * thread, and its exit code is turned into an InstallStatus, a status text, log lines and
 * analytics events. Exceptions become InstallError. ExitCodeError holds the last exit code other
 * than 0 and 3010 and is read back through GetExitCodeInstall.
 */
namespace Install.Model.ModuleManager
{
    using Common;
    using Common.Log;
    using DeviceManager;
    using PackageDownloader;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// InstallManager creates a new instance through InstallerFactory for each module and reads
    /// GetExitCodeInstall right after InstallPackageAsync.
    /// </summary>
    public class MSIInstaller : IInstaller
    {
        /// <summary>
        /// Exit code on fail install
        /// </summary>
        public int ExitCodeError { get; set; }

        /// <summary>
        /// Get exit code on install
        /// </summary>
        /// <returns>int</returns>
        public int GetExitCodeInstall()
        {
            // Returns 0 until a failing exit code is seen. It is never reset, so a reused instance
            // keeps reporting an earlier failure after a later success.
            return ExitCodeError;
        }

        /// <summary>
        /// Install package
        /// </summary>
        /// <returns></returns>
        public async Task InstallPackageAsync(ModuleConfig software, List<LocalPrinter> listLocalPrinter)
        {
            Logger.WriteDebugging(Common.Def.START);

            // A null module leaves nothing changed. On the other paths the END log comes from
            // InstallError, InstallAsync or the exception handler.
            if (software == null)
            {
                Logger.WriteDebugging(Common.Def.END);
                return;
            }

            await SubInstallPackage(software, listLocalPrinter).ConfigureAwait(false);
        }

        /// <summary>
        /// Sub function to start installation.
        /// </summary>
        /// <param name="software">ModuleConfig</param>
        /// <param name="listLocalPrinter">List<LocalPrinter></param>
        /// <returns>void</returns>
        private async Task SubInstallPackage(ModuleConfig software, List<LocalPrinter> listLocalPrinter)
        {
            // Checked before any status change. A missing file goes straight to InstallError with
            // no HRESULT, which also clears any earlier HresultException on the module.
            if (!System.IO.File.Exists(software.DownloadLocalPath))
            {
                InstallError(software);
                return;
            }

            // Set before extraction, so observers see Installing while the package is being
            // unpacked.
            SetSoftWareStatus(software, InstallStatus.Installing, Resources.UI_INSTALL_PROGRESS_STATUS_INSTALLING);

            CommandGenerator cmdGenerator = new CommandGenerator(software);
            // Options must be prepared before extraction because the extractor receives this same
            // generator.
            cmdGenerator.PrepareCommandInstallOption(listLocalPrinter);

            string pathInstaller = await GetPathInstallerAsync(software, cmdGenerator).ConfigureAwait(false);

            // A null or empty path means extraction failed. The HRESULT the generator recorded is
            // kept on the module.
            if (string.IsNullOrEmpty(pathInstaller))
            {
                InstallError(software, cmdGenerator.HresultException);
                return;
            }

            // The extracted path becomes the working directory for the installer run.
            await InstallAsync(pathInstaller, cmdGenerator, software).ConfigureAwait(false);
        }

        private async Task<string> GetPathInstallerAsync(ModuleConfig software, CommandGenerator cmdGenerator)
        {
            // ExtractorFactory reads this static value inside Create, so it must be set right
            // before the call. Concurrent installs share it.
            ExtractorFactory.ExtractType = software.Installinfo.ExtractType;
            return await ExtractorFactory.Create().ExtractPackage(cmdGenerator).ConfigureAwait(false);
        }

        private void InstallError(ModuleConfig software, string hresult = null)
        {
            SetSoftWareStatus(software, InstallStatus.InstallError, Resources.UI_INSTALL_PROGRESS_STATUS_FAIL, hresult);
            Logger.WriteError(true, "{0}{1} / v{2} {3}", software.ModuleName, Utilities.GetPortModuleWithUserlog(software), software.Installinfo.Version, Resources.LOG_INSTALL_FAIL);
            Logger.WriteError(false, "{0}/{1}/{2}/{3} - {4}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, Resources.LOG_INSTALL_FAIL);
            Logger.WriteDebugging("Module : {0} have status install : {1}", software.ModuleName, software.InstallStatus);
            Logger.WriteDebugging(Common.Def.END);
        }

        private async Task InstallAsync(string extractDir, CommandGenerator cmdGenerator, ModuleConfig software)
        {
            // Runs on the thread pool because starting the process and WaitForExit block until the
            // installer ends.
            await Task.Run(() =>
           {
               try
               {
                   // The current directory belongs to the whole process, so this affects every
                   // thread, not just this install.
                   System.IO.Directory.SetCurrentDirectory(extractDir);

                   int exitCode = GetExitCode(cmdGenerator);

                   // Only codes other than 0 and 3010 update ExitCodeError. For example, 1638 is
                   // stored, while 3010 leaves the previous value in place.
                   switch (exitCode)
                   {
                       case 0:
                           break;
                       case 3010:
                           break;
                       default:
                           ExitCodeError = exitCode;
                           break;
                   }

                   UpdateModuleByExitCode(software, exitCode);
                   Logger.WriteDebugging("ExitCode : {0}", exitCode);
                   Logger.WriteDebugging("Module : {0} have status install : {1}", software.ModuleName, software.InstallStatus);
                   Logger.WriteDebugging(Common.Def.END);
               }
               catch (Exception e)
               {
                   // Any exception, such as a bad directory or a process that fails to start, ends
                   // in InstallError with no exit code, and ExitCodeError stays unchanged.
                   DefineExceptionToInstall(software, e);
               }
           }).ConfigureAwait(false);
        }

        /// <summary>
        /// Defines logs and module status when an exceptional error occurs
        /// </summary>
        /// <param name="software"></param>
        /// <param name="e"></param>
        private void DefineExceptionToInstall(ModuleConfig software, Exception e)
        {
            SetSoftWareStatus(software, InstallStatus.InstallError, Resources.UI_INSTALL_PROGRESS_STATUS_FAIL);
            Logger.WriteDebugging("Module : {0} have status install : {1}", software.ModuleName, software.InstallStatus);
            // Formats the HRESULT as two's-complement hex; for example, -2147467259 becomes
            // "80004005".
            string hresultHex = string.Format("{0:X}", e.HResult);
            Logger.WriteInfo("Install Exception: APP-H{0}", hresultHex);
            Logger.WriteDebugging("Install Exception: APP-H{0}", hresultHex);
            Logger.WriteException(e);
            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// Get exit code when install software.
        /// </summary>
        /// <param name="cmdGenerator">CommandGenerator</param>
        /// <returns>int: exit code</returns>
        private int GetExitCode(CommandGenerator cmdGenerator)
        {
            Logger.WriteDebugging(Common.Def.START);

            var process = new System.Diagnostics.Process();
            int exitCode;
            try
            {
                // exitCode is assigned only once the process has exited. If starting it throws,
                // the exception reaches InstallAsync's handler after the finally block runs.
                SetProcessToDefineExitCode(cmdGenerator, process, out exitCode);
            }
            finally
            {
                // Released also when the installer cannot be started.
                process.Dispose();
            }

            Logger.WriteDebugging("ExitCode : {0}", exitCode);
            Logger.WriteDebugging(Common.Def.END);

            return exitCode;
        }

        /// <summary>
        /// Set process to define ExitCode for every module
        /// </summary>
        /// <param name="cmdGenerator">command for calling exe installer</param>
        /// <param name="process">process</param>
        /// <param name="exitCode">ExitCode value of the process</param>
        private void SetProcessToDefineExitCode(CommandGenerator cmdGenerator, System.Diagnostics.Process process, out int exitCode)
        {
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = cmdGenerator.InstallerPath;
            process.StartInfo.Arguments = cmdGenerator.Command;
            // WaitForExit has no timeout, so this blocks for as long as the installer runs.
            // ExitCode is readable only after the exit.
            process.Start();
            process.WaitForExit();
            exitCode = process.ExitCode;
        }

        /// <summary>
        /// Updates status and logs of the installed module according to the exit code
        /// </summary>
        /// <param name="software">ModuleConfig</param>
        /// <param name="exitCode">int</param>
        private void UpdateModuleByExitCode(ModuleConfig software, int exitCode)
        {
            // Analytics category such as "PkgA/1.2.3", built from the package name and version.
            string hitCategory = software.Installinfo.PackageName + "/" + software.Installinfo.Version;

            // For example, exit code 1603 gives "SETUP 1603".
            string hitDescription = string.Format(System.Globalization.CultureInfo.CurrentCulture, "SETUP {0}", exitCode);
            switch (exitCode)
            {
                // Exit code 0 marks the module Successful, and InstallManager's retry skips it.
                case 0:

                    Logger.WriteInfo("{0}/{1}/{2}/{3} - {4}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, Resources.LOG_INSTALL_SUCCESS);
                    Logger.WriteUserInfo("{0}{1} / v{2} {3}({4})", software.ModuleName, Utilities.GetPortModuleWithUserlog(software), software.Installinfo.Version, Resources.LOG_INSTALL_SUCCESS, exitCode);
                    SetSoftWareStatus(software, InstallStatus.Successful, Resources.UI_INSTALL_PROGRESS_STATUS_INSTALLED);
                    Logger.WriteGASendEvent(hitCategory, "Finish Install", "-");
                    break;

                // 3010 is shown as installed but stored as RestartRequired, and its analytics
                // event is labelled "Fail Install(3010)".
                case 3010:

                    Logger.WriteInfo("{0}/{1}/{2}/{3} - {4}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, Resources.LOG_INSTALL_SUCCESS);
                    Logger.WriteUserInfo("{0}{1} / v{2} {3}({4})", software.ModuleName, Utilities.GetPortModuleWithUserlog(software), software.Installinfo.Version, Resources.LOG_INSTALL_SUCCESS, exitCode);
                    SetSoftWareStatus(software, InstallStatus.RestartRequired, Resources.UI_INSTALL_PROGRESS_STATUS_INSTALLED);
                    Logger.WriteGASendEvent(hitCategory, string.Format(System.Globalization.CultureInfo.CurrentCulture, "Fail Install({0})", exitCode), exitCode.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    break;

                case 1638:
                    // Fills the %SWNAME% and %VERSION% placeholders of the resource text with the
                    // module name and version.
                    string msg = Resources.LOG_INSTALL_ERROR_INSTALLED.Replace("%SWNAME%", software.ModuleName).Replace("%VERSION%", software.Installinfo.Version);

                    Logger.WriteInfo("{0}/{1}/{2}/{3}/{4} - {5}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, hitDescription, msg);
                    Logger.WriteUserInfo("{0}{1} / v{2} {3}({4})", software.ModuleName, Utilities.GetPortModuleWithUserlog(software), software.Installinfo.Version, msg, exitCode);
                    // Stored as InstalledError, which InstallManager's retry skips, unlike
                    // InstallError.
                    SetSoftWareStatus(software, InstallStatus.InstalledError, Resources.UI_INSTALL_PROGRESS_STATUS_UNABLE);
                    Logger.WriteGASendEvent(hitCategory, string.Format(System.Globalization.CultureInfo.CurrentCulture, "Fail Install({0})", exitCode), exitCode.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    Logger.WriteGASendEvent("ExceptionError", hitDescription, hitDescription);
                    Logger.WriteDebugging(hitDescription);

                    break;

                // Every other exit code becomes InstallError, which InstallManager's retry
                // installs again.
                default:
                    Logger.WriteError(false, "{0}/{1}/{2}/{3}/{4} - {5}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, hitDescription, Resources.LOG_INSTALL_FAIL);
                    Logger.WriteInfo("{0}/{1}/{2}/{3}/{4} - {5}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, hitDescription, Resources.LOG_INSTALL_FAIL);
                    Logger.WriteUserInfo("{0}{1} / v{2} {3}({4})", software.ModuleName, Utilities.GetPortModuleWithUserlog(software), software.Installinfo.Version, Resources.LOG_INSTALL_FAIL, exitCode);
                    SetSoftWareStatus(software, InstallStatus.InstallError, Resources.UI_INSTALL_PROGRESS_STATUS_FAIL);
                    Logger.WriteGASendEvent(hitCategory, string.Format(System.Globalization.CultureInfo.CurrentCulture, "Fail Install({0})", exitCode), exitCode.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    Logger.WriteGASendEvent("ExceptionError", hitDescription, hitDescription);
                    Logger.WriteDebugging(hitDescription);
                    break;
            }
        }

        /// <summary>
        /// Update info of Module
        /// </summary>
        /// <param name="software"></param>
        /// <param name="installStatus"></param>
        /// <param name="status"></param>
        /// <param name="hresult"></param>
        private void SetSoftWareStatus(ModuleConfig software, InstallStatus installStatus, string status, string hresult = null)
        {
            software.InstallStatus = installStatus;
            software.Status = status;
            // Overwritten every time; callers that pass no HRESULT clear the previous one.
            software.HresultException = hresult;
        }
    }
}
