namespace Install.Model.ModuleManager
{
    using ContentDataStorage;
    using Common;
    using Common.Log;
    using DeviceManager;
    using PackageDownloader;
    using Properties;
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Security.Principal;

    /// <summary>
    /// This class is to install the package.
    /// </summary>
    public class InstallManager : IDisposable
    {
        /// <summary>
        /// List<LocalPrinter> listLocalPrinter
        /// </summary>
        private List<LocalPrinter> listLocalPrinter;

        /// <summary>
        /// Exit code.
        /// </summary>
        public int ExitCode { get; set; }

        /// <summary>
        /// Module config list.
        /// </summary>
        private ObservableCollection<ModuleConfig> lstModule = new ObservableCollection<ModuleConfig>();

        /// <summary>
        /// IGetPackagePath
        /// </summary>
        private IGetPackagePath getPackagePath = GetPackagePathFactory.Create();

        /// <summary>
        /// Token to cancel.
        /// </summary>
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        #region constructor

        /// <summary>
        /// Gets or sets list module.
        /// </summary>
        /// <param name="moduleList">Module config list.</param>
        public InstallManager(ObservableCollection<ModuleConfig> moduleList)
        {
            this.lstModule = moduleList;
        }
        #endregion

        /// <summary>
        /// This function is to dispose the cancelTokenSource.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This function is to install when retrying to install.
        /// </summary>
        /// <returns>Task string</returns>
        public async Task RetryInstallAsync()
        {
            Logger.WriteDebugging(Common.Def.START);
            cancelTokenSource.Dispose();
            cancelTokenSource = new CancellationTokenSource();
            var downloadTask = this.RetryDownload();
            var installTask = this.RetryInstall();

            await Task.WhenAll(downloadTask, installTask).ConfigureAwait(false);
            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// This function is to download and install in parallel.
        /// </summary>
        /// <returns>Task string</returns>
        public async Task DownloadAndInstallAsync()
        {
            Logger.WriteDebugging(Common.Def.START);
            var downloadTask = this.DownloadAsync();
            var installTask = this.InstallAsync();

            await Task.WhenAll(downloadTask, installTask).ConfigureAwait(false);
            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// This function is to cancle the process of install package.
        /// </summary>
        public void CancelAsync()
        {
            Logger.WriteDebugging(Common.Def.START);
            this.cancelTokenSource.Cancel();
            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// This function is to dispose the cancelTokenSource.
        /// </summary>
        /// <param name="dispose">Is dispose</param>
        protected virtual void Dispose(bool dispose)
        {
            Logger.WriteDebugging(Common.Def.START);
            if (dispose)
            {
                this.cancelTokenSource.Dispose();
            }

            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// Retry install
        /// </summary>
        /// <returns>Task string</returns>
        private async Task RetryInstall()
        {
            Logger.WriteDebugging(Common.Def.START);
            await Task.Run(async () =>
            {
                // Modules in NotInstalledS only get their status text reset; Successful and
                // InstalledError modules are left as they are.
                foreach (ModuleConfig module in this.lstModule)
                {
                    if (module.InstallStatus == InstallStatus.NotInstalledS)
                    {
                        module.InstallStatus = InstallStatus.NotInstalledS;
                        module.Status = Resources.UI_INSTALL_PROGRESS_STATUS_UNABLE;
                    }
                    else if (module.InstallStatus != InstallStatus.Successful && module.InstallStatus != InstallStatus.InstalledError)
                    {
                        await CheckReInstallAsync(module).ConfigureAwait(false);
                    }
                }
            }).ConfigureAwait(false);

            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// This function is used to check if that module is needed to install.
        /// </summary>
        /// <param name="module">ModuleConfig</param>
        /// <returns>Task<int></returns>
        private async Task CheckReInstallAsync(ModuleConfig module)
        {
            // Set before Create because the factory reads this static value, as in InstallAsync.
            InstallerFactory.InstallResultType = module.Installinfo.ResultType;
            IInstaller installer = InstallerFactory.Create();
            // Spins on the CPU until the download side moves the module to a final download
            // state.
            while (!IsCanInstall(module.InstallStatus))
            { }

            if (IsNeedReInstall(module.InstallStatus))
            {
                if (cancelTokenSource.IsCancellationRequested)
                {
                    module.InstallStatus = InstallStatus.NotInstalled;
                    module.Status = Resources.UI_INSTALL_PROGRESS_STATUS_NOTINSTALLED;
                }
                else
                {
                    await installer.InstallPackageAsync(module, this.listLocalPrinter).ConfigureAwait(false);
                    this.ExitCode = installer.GetExitCodeInstall();
                }
            }
        }

        /// <summary>
        /// true if need to install again.
        /// </summary>
        /// <param name="status">Install status</param>
        /// <returns>true or false</returns>
        private bool IsNeedReInstall(InstallStatus status)
        {
            // Only a completed download or an earlier install failure is run again; DownloadError
            // and NotInstalled that stay after the retry download are skipped.
            return status == InstallStatus.DownloadComplete || status == InstallStatus.InstallError;
        }

        /// <summary>
        /// This function is to check if step download is finished.
        /// </summary>
        /// <param name="status">Install status</param>
        /// <returns>true: if download completed, false: not completed</returns>
        private bool IsCanInstall(InstallStatus status)
        {
            switch (status)
            {
                case InstallStatus.DownloadComplete:
                case InstallStatus.DownloadError:
                case InstallStatus.NotInstalled:
                case InstallStatus.InstallError:
                case InstallStatus.RestartRequired:
                case InstallStatus.NotInstalledS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// retry download
        /// </summary>
        /// <returns>Task string</returns>
        private async Task RetryDownload()
        {
            // Only failed or cancelled downloads are fetched again. They are marked Downloading
            // before the first await, so the install loop waits for their new download.
            foreach (ModuleConfig module in this.lstModule.Where(x => x.InstallStatus == InstallStatus.DownloadError || x.InstallStatus == InstallStatus.NotInstalled))
            {
                module.InstallStatus = InstallStatus.Downloading;
            }

            foreach (ModuleConfig module in this.lstModule)
            {
                if (module.InstallStatus == InstallStatus.Downloading)
                {
                    await getPackagePath.PackageDownloadAsync(module, cancelTokenSource.Token).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Download the package.
        /// </summary>
        /// <returns>Task string</returns>
        private async Task DownloadAsync()
        {
            Logger.WriteDebugging(Common.Def.START);
            // Local printers must be read before any module's download finishes, because the
            // install side passes this list to the installer.
            this.listLocalPrinter = GetLocalPrinters();
            for (int i = 0; i < this.lstModule.Count; i++)
            {
                // After cancellation the remaining modules are marked not installed without a
                // download, which also releases the install side's wait.
                if (cancelTokenSource.IsCancellationRequested)
                {
                    NotInstalled(lstModule[i]);
                }
                else
                {
                    this.lstModule[i].Index = i;
                    await getPackagePath.PackageDownloadAsync(this.lstModule[i], cancelTokenSource.Token).ConfigureAwait(false);
                }
            }

            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// User cancel download or install processing
        /// </summary>
        /// <param name="module">ModuleConfig</param>
        private void NotInstalled(ModuleConfig module)
        {
            module.InstallStatus = InstallStatus.NotInstalled;
            module.Status = Resources.UI_INSTALL_PROGRESS_STATUS_NOTINSTALLED;
            Logger.WriteUserInfo("{0}{1} / v{2} {3}", module.ModuleName, Utilities.GetPortModule(module), module.Installinfo.Version, Resources.LOG_DOWNLOAD_CANCEL);
        }

        /// <summary>
        /// Install the package
        /// </summary>
        /// <returns>Task string</returns>
        private async Task InstallAsync()
        {
            Logger.WriteDebugging(Common.Def.START);
            await Task.Run(async () =>
            {
                for (int i = 0; i < this.lstModule.Count; i++)
                {
                    this.lstModule[i].Index = i;
                    // Set before Create because the factory reads this static value; the installer
                    // type then follows each module's own result type.
                    InstallerFactory.InstallResultType = lstModule[i].Installinfo.ResultType;
                    IInstaller installer = InstallerFactory.Create();
                    await DownloadCompleteAsync(lstModule[i], installer).ConfigureAwait(false);

                }
            }).ConfigureAwait(false);
            Logger.WriteDebugging(Common.Def.END);
        }

        /// <summary>
        /// Check if the download is completed.
        /// </summary>
        /// <param name="moduleConfig">Module config</param>
        /// <param name="installer">IInstaller</param>
        /// <returns>Task bool</returns>
        private async Task<bool> DownloadCompleteAsync(ModuleConfig moduleConfig, IInstaller installer)
        {
            if (moduleConfig != null)
            {
                // Busy-wait until the download side reaches a final download state; it ties up a
                // pool thread and uses the CPU for as long as each download takes.
                while (moduleConfig.InstallStatus != InstallStatus.DownloadComplete && moduleConfig.InstallStatus != InstallStatus.DownloadError
                    && moduleConfig.InstallStatus != InstallStatus.NotInstalled && moduleConfig.InstallStatus != InstallStatus.NotInstalledS)
                { }

                if (moduleConfig.InstallStatus == InstallStatus.NotInstalledS)
                {
                    moduleConfig.InstallStatus = InstallStatus.NotInstalledS;
                    moduleConfig.Status = Resources.UI_INSTALL_PROGRESS_STATUS_UNABLE;
                    return false;
                }

                return await SubStatusDownload(installer, moduleConfig).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>
        /// Define download status for module
        /// </summary>
        /// <param name="installer">IInstaller</param>
        /// <param name="moduleConfig">ModuleConfig</param>
        /// <returns>bool</returns>
        private async Task<bool> SubStatusDownload(IInstaller installer, ModuleConfig moduleConfig)
        {
            if (moduleConfig.InstallStatus == InstallStatus.DownloadComplete)
            {
                if (cancelTokenSource.IsCancellationRequested)
                {
                    moduleConfig.InstallStatus = InstallStatus.NotInstalled;
                    moduleConfig.Status = Resources.UI_INSTALL_PROGRESS_STATUS_NOTINSTALLED;
                    return false;
                }

                await installer.InstallPackageAsync(moduleConfig, this.listLocalPrinter).ConfigureAwait(false);
                // Overwritten for each installed module, so it holds the installer's error code as
                // it stands after the last installed module.
                this.ExitCode = installer.GetExitCodeInstall();
            }
            else
            {
                // Download errors and cancelled modules still return true; only NotInstalledS and
                // cancellation before install return false.
                return true;
            }

            return true;
        }

        /// <summary>
        /// Gets local printers.
        /// </summary>
        /// <returns>List<LocalPrinter></returns>
        private List<LocalPrinter> GetLocalPrinters()
        {
            // The native list alternates driver name and IP address; an odd length throws on the
            // last pair.
            string[] localPrinterInfo = NativeMethods.GetLocalPrinterList();
            List<LocalPrinter> listLocalPrinter = new List<LocalPrinter>();
            if (localPrinterInfo == null || localPrinterInfo.Length == 0)
            {
                return listLocalPrinter;
            }

            for (int i = 0; i < localPrinterInfo.Length; i += 2)
            {
                LocalPrinter printer = new LocalPrinter()
                { LocalDriverName = localPrinterInfo.ElementAt(i), LocalIPAddress = localPrinterInfo.ElementAt(i + 1) };
                listLocalPrinter.Add(printer);
            }
            return listLocalPrinter;
        }
    }
}
