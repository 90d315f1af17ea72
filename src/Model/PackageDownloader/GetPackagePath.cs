/*
 * Downloads one module's installer package into the user's Downloads folder and records progress
 * and outcome on the ModuleConfig. PackageDownloadAsync marks the module Downloading and screens
 * drivers against a natively supplied list of driver names. SubPackageDownload then either rejects
 * the module or runs GetLocalPathAsync: check for the server's Update.lock, resolve and probe the
 * package URL, then reuse an existing local file or download it with WebClient. Every failure sets
 * InstallStatus and Status, and success sets DownloadLocalPath and DownloadComplete. The public
 * chain always returns an empty string, so callers read the outcome from the module.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Install.Model.ContentDataStorage;
using Install.Model.DeviceManager;
using Install.Properties;

namespace Install.Model.PackageDownloader
{
    /// <summary>
    /// GetPackagePath CS
    /// </summary>
    public class GetPackagePath : IGetPackagePath
    {
        /// <summary>
        /// Holds the module from the latest PackageDownloadAsync call, because
        /// WebClient_DownloadProgressChanged writes progress here and its event arguments carry no
        /// module.
        /// </summary>
        private ModuleConfig downloadingSoftware;

        public async Task<string> PackageDownloadAsync(ModuleConfig software, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            if (software == null)
            {
                return string.Empty;
            }

            string[] lstDriverName;
            // Fills lstDriverName from native code; IsDriverSpecial compares the module's driver
            // name against every entry.
            Install.Model.DeviceManager.NetworkDiscoveryService.NativeMethods.GetVersionDriverMethods(out lstDriverName);

            // Set before the driver check, so a special driver shows Downloading briefly before it
            // becomes NotInstalledS.
            software.InstallStatus = InstallStatus.Downloading;
            downloadingSoftware = software;
            var isDriverSpecial = false;
            
            // Runs the check on a thread-pool thread. The lambda writes the captured local, which
            // is read only after the await has completed. The check may also rewrite
            // software.DriverName.
            await Task.Run(() => { isDriverSpecial = IsDriverSpecial(software, lstDriverName); }).ConfigureAwait(false);
            
            return await SubPackageDownload(software, isDriverSpecial, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// sub package download
        /// </summary>
        /// <param name="software"></param>
        /// <param name="isDriverSpecial"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<string> SubPackageDownload(ModuleConfig software, bool isDriverSpecial, CancellationToken cancellationToken)
        {
            if (software == null)
            {
                return string.Empty;
            }

            // A matched driver is never downloaded; it ends as NotInstalledS with the "unable"
            // status text.
            if (isDriverSpecial)
            {
                SetSoftWare(software, InstallStatus.NotInstalledS, Resources.UI_INSTALL_PROGRESS_STATUS_UNABLE);
                return string.Empty;
            }

            var localPath = await GetLocalPathAsync(software, cancellationToken).ConfigureAwait(false);

            // CheckLocalPath either logs the failure or finishes the module, and its empty string
            // becomes this method's result.
            return CheckLocalPath(localPath, software);
        }

        /// <summary>
        /// Check local path after call function GetLocalPathAsync in PackageDownloadAsync
        /// </summary>
        /// <param name="localPath"></param>
        /// <param name="software"></param>
        /// <returns>string.Empty</returns>
        public string CheckLocalPath(string localPath, ModuleConfig software)
        {
            if (software != null)
            {
                // An empty path comes from any earlier failure: server updating, cancellation,
                // missing package URL, rejected local path, or a web error. Those paths have
                // already set the status, so this branch only writes two error log lines.
                if (string.IsNullOrEmpty(localPath))
                {
                    Logger.WriteError(true, "{0}{1} / v{2} {3}", software.ModuleName, Utilities.GetPortModuleWithUserlog(software), software.Installinfo.Version, Resources.LOG_DOWNLOAD_FAIL);
                    Logger.WriteError(false, "{0}/{1}/{2}/{3} - {4}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, Resources.LOG_DOWNLOAD_FAIL);
                }
                else
                {
                    PackageDownloadFinish(software, localPath);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// call this function if package download
        /// </summary>
        /// <param name="software"></param>
        /// <param name="localPath"></param>
        private void PackageDownloadFinish(ModuleConfig software, string localPath)
        {
            // Joins package and version, so PackageName "Setup.exe" with Version "1.0" gives the
            // analytics action "Setup.exe/1.0".
            var gaAction = software.Installinfo.PackageName + "/" + software.Installinfo.Version;
            software.DownloadLocalPath = localPath;
            Logger.WriteGASendEvent(gaAction, "Finish Download", "-", GAConstants.GANUMBER);

            // Driver modules also log DriverName, which IsDriverSpecial may have rewritten
            // earlier.
            if (software.Type == Constants.ModuleConfigDriver)
            {
                Logger.WriteInfo("{0}/{1}/{2}/{3}/{4} - {5}",
                             software.PrinterName,
                             Utilities.GetPortModule(software),
                             software.ModuleName, software.DriverName, software.Installinfo.Version, Resources.LOG_DOWNLOAD_SUCCESS);
            }
            else
            {
                Logger.WriteInfo("{0}/{1}/{2}/{3} - {4}",
                             software.PrinterName,
                             Utilities.GetPortModule(software),
                             software.ModuleName, software.Installinfo.Version, Resources.LOG_DOWNLOAD_SUCCESS);
            }

            Logger.WriteUserInfo("{0}{1} / v{2} {3}",
                                    software.ModuleName,
                                    Utilities.GetPortModuleWithUserlog(software),
                                    software.Installinfo.Version,
                                    Resources.LOG_DOWNLOAD_SUCCESS);
            // Pairs with the START logged in PackageDownloadAsync; only this success path logs
            // END.
            Logger.WriteDebugging("END");
        }

        private async Task<string> GetLocalPathAsync(ModuleConfig software, CancellationToken cancellationToken)
        {
            // If Update.lock in updating task -> DownloadError
            if (await DownloadHelper.IsUrlExist(Settings.Default.ContentServerURL.Trim() + "/package/Update.lock").ConfigureAwait(false))
            {
                // Returns empty after marking DownloadError, so CheckLocalPath also writes the
                // download-failure log lines.
                return DefineSoftwareWithServerExit(software);
            }

            var localPath = await GetPackagePathAsync(software, cancellationToken).ConfigureAwait(false);

            // Empty here means GetPackagePathAsync has already set the status, either NotInstalled
            // for cancellation or DownloadError for a missing URL.
            if (string.IsNullOrEmpty(localPath))
            {
                return string.Empty;
            }

            return await DownloadFileAsync(software, localPath, cancellationToken).ConfigureAwait(false);
        }

        private string DefineSoftwareWithServerExit(ModuleConfig software)
        {
            // Sends DownloadHelper.StatusCode as both the action and the label of the analytics
            // event.
            Logger.WriteGASendEvent("ExceptionError", DownloadHelper.StatusCode, DownloadHelper.StatusCode, GAConstants.GANUMBER);
            Logger.WriteDebugging("Sever is updating : {0}", "CONF-00");
            Logger.WriteInfo("Sever is updating : {0}", "CONF-00");
            SetSoftWare(software, InstallStatus.DownloadError, Resources.UI_INSTALL_PROGRESS_STATUS_DLFAIL);

            return string.Empty;
        }

        private async Task<string> GetPackagePathAsync(ModuleConfig software, CancellationToken cancellationToken)
        {
            var packagepath = await new ServerContentDataStorage().LoadPackagePath(software.Installinfo.PkgUrl, software.Installinfo.PackageName, cancellationToken).ConfigureAwait(false);
            // If the token is cancelled by the time the path load returns, the run ends as
            // NotInstalled rather than DownloadError.
            if (cancellationToken.IsCancellationRequested)
            {
                SetSoftWare(software, InstallStatus.NotInstalled, Resources.UI_INSTALL_PROGRESS_STATUS_NOTINSTALLED);
                return string.Empty;
            }

            // The resolved package URL is probed before any download begins; an unreachable URL
            // becomes DownloadError.
            if (!await DownloadHelper.IsUrlExist(packagepath).ConfigureAwait(false))
            {
                SetSoftWare(software, InstallStatus.DownloadError, Resources.UI_INSTALL_PROGRESS_STATUS_DLFAIL);
                Logger.WriteDebugging("Download file error");
                return string.Empty;
            }

            return packagepath;
        }

        /// <summary>
        /// Keeps InstallStatus and the displayed Status text changing together on every failure
        /// path.
        /// </summary>
        private void SetSoftWare(ModuleConfig software, InstallStatus installStatus, string status)
        {
            software.InstallStatus = installStatus;
            software.Status = status;
        }

        private async Task<string> DownloadFileAsync(ModuleConfig software, string packagePath, CancellationToken cancellationToken)
        {
            var localPath = GetLocalPath(software);
            if (string.IsNullOrEmpty(localPath))
            {
                SetSoftWare(software, InstallStatus.DownloadError, Resources.UI_INSTALL_PROGRESS_STATUS_DLFAIL);
                Logger.WriteDebugging("Download file error");
                return string.Empty;
            }

            // A file already present at the target path is reused as is, with no download. The
            // "xx" placeholder in the status template becomes "100".
            if (File.Exists(localPath))
            {
                software.DownloadLocalPath = localPath;
                software.InstallStatus = InstallStatus.DownloadComplete;
                software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_DOWNLOADING.Replace("xx", "100");
                return localPath;
            }

            return await SubDownloadFileAsync(packagePath, localPath, software, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// sub download file
        /// </summary>
        /// <param name="packagePath"></param>
        /// <param name="localPath"></param>
        /// <param name="software"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<string> SubDownloadFileAsync(string packagePath, string localPath, ModuleConfig software, CancellationToken cancellationToken)
        {
            using (var webClient = new WebClient())
            {
                // Cancelling the token calls CancelAsync, which aborts the download with a
                // WebException of status RequestCanceled that the catch handles.
                cancellationToken.Register(webClient.CancelAsync);
                try
                {
                    // Progress updates go to downloadingSoftware, not to the software parameter.
                    webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                    await webClient.DownloadFileTaskAsync(new Uri(packagePath), localPath).ConfigureAwait(false);
                }
                catch (WebException ex)
                {

                    // DownloadFileException runs before the WebClient is disposed, and its empty
                    // string is what is returned.
                    return DownloadFileException(ex, software, localPath);
                }
            }

            // The install side starts as soon as it sees DownloadComplete, so the path is set first.
            software.DownloadLocalPath = localPath;
            software.InstallStatus = InstallStatus.DownloadComplete;
            software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_DOWNLOADING.Replace("xx", "100");

            return localPath;
        }
        /// <summary>
        /// Get local path
        /// </summary>
        /// <param name="software"></param>
        /// <returns></returns>
        private string GetLocalPath(ModuleConfig software)
        {
            IntPtr outPath;

            // A non-negative HRESULT means success. Only then is outPath valid, and
            // CreateLocalPath also frees it.
            if (NativeMethods.SHGetKnownFolderPath(Constants.GuidDownload, 0x00000400, new IntPtr(0), out outPath) >= 0)
            {
                return CreateLocalPath(software, outPath);
            }

            return string.Empty;
        }

        /// <summary>
        /// Create local path from out path
        /// </summary>
        /// <param name="software"></param>
        /// <param name="outPath"></param>
        /// <returns></returns>
        private string CreateLocalPath(ModuleConfig software, IntPtr outPath)
        {
            // The native string is copied into managed memory first because the COM-allocated
            // buffer is released on the next line and must not be read afterwards.
            string path = Marshal.PtrToStringUni(outPath);
            Marshal.FreeCoTaskMem(outPath);
            // Splits on invalid file-name characters and rejoins with underscores, so "A/B:C"
            // becomes "A_B_C".
            var modulename = string.Join("_", software.ModuleName.Trim().Split(Path.GetInvalidFileNameChars()));
            // Gives one subfolder per module under a fixed folder named after the application
            // title.
            string projectName = "DRAVONOR " + Resources.UI_APP_TITLE + "\\" + modulename + "\\";

            string localPath = path + "\\" + projectName + software.Installinfo.PackageName;
            string baseFolder = Path.GetFullPath(path + "\\" + projectName);
            string fullLocalPath = Path.GetFullPath(localPath);
            // PackageName is not cleaned, so the resolved path must lie strictly inside the module
            // folder. "..\x.exe" resolves outside that folder, and an empty name resolves to the
            // folder itself. Both return empty, which DownloadFileAsync reports as DownloadError.
            if (!fullLocalPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) || fullLocalPath.Length <= baseFolder.Length)
            {
                return string.Empty;
            }

            // localPath names a file, so this test is normally false and the parent folder is
            // created; CreateDirectory does nothing when the folder already exists.
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(Directory.GetParent(localPath).FullName);
            }
            return localPath;
        }

        /// <summary>
        /// download file exception
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="software"></param>
        /// <param name="localPath"></param>
        /// <returns></returns>
        private string DownloadFileException(WebException ex, ModuleConfig software, string localPath)
        {
            Logger.WriteError(ex);
            var packageName = software.Installinfo.PackageName + "/" + software.Installinfo.Version;
            // A token cancellation shows up as RequestCanceled and ends as NotInstalled; every
            // other web error ends as DownloadError.
            if (ex != null && ex.Status == WebExceptionStatus.RequestCanceled)
            {
                // Deleting the folder where the software was downloaded
                Utilities.DeleteFolder(Directory.GetParent(localPath).FullName);

                DownloadFileNotInstalled(software, packageName);
            }
            else
            {
                CheckResponseOfWebException(ex, software, packageName);
            }

            return string.Empty;
        }

        private void CheckResponseOfWebException(WebException ex, ModuleConfig software, string gaCategory)
        {
            // Only HTTP responses carry a status code for the analytics event. Failures with no
            // HTTP response send no event but still end as DownloadError.
            var response = ex.Response as HttpWebResponse;
            if (response != null)
            {
                Logger.WriteGASendEvent(gaCategory, "Fail Download", response.StatusCode.ToString(), GAConstants.GANUMBER);
            }

            software.InstallStatus = InstallStatus.DownloadError;
            software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_DLFAIL;
            Logger.WriteDebugging("Download file error");
        }

        /// <summary>
        /// If click button cancel download
        /// </summary>
        /// <param name="software"></param>
        /// <param name="gaCategory"></param>
        private void DownloadFileNotInstalled(ModuleConfig software, string gaCategory)
        {
            software.InstallStatus = InstallStatus.NotInstalled;
            software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_NOTINSTALLED;
            Logger.WriteInfo("{0}/{1}/{2}/{3} - {4}", software.PrinterName, Utilities.GetPortModule(software), software.ModuleName, software.Installinfo.Version, Resources.LOG_DOWNLOAD_CANCEL);
            Logger.WriteUserInfo("{0}{1} / v{2} {3}", software.ModuleName, Utilities.GetPortModuleWithUserlog(software), software.Installinfo.Version, Resources.LOG_DOWNLOAD_CANCEL);
            Logger.WriteGASendEvent(gaCategory, "Cancel Download", "-", GAConstants.GANUMBER);
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Fills the "xx" placeholder with the current percentage, so a progress of 42 shows
            // "42" where "xx" stood.
            downloadingSoftware.Status = Resources.UI_INSTALL_PROGRESS_STATUS_DOWNLOADING.Replace(
                        "xx",
                        e.ProgressPercentage.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// check driver special
        /// </summary>
        /// <param name="software"></param>
        /// <param name="lstDriverName"></param>
        /// <returns></returns>
        private bool IsDriverSpecial(ModuleConfig software, string[] lstDriverName)
        {
            if (software.Type == Constants.ModuleConfigDriver)
            {
                // DriverName is overwritten on the module before matching, so later logs and
                // comparisons use the replaced name.
                software.DriverName = Utilities.ReplaceVerndorNameInModuleName(software.DriverName, software.PrinterName);

                foreach (string driverName in lstDriverName)
                {
                    // The match is exact and case-insensitive. The first match ends the search,
                    // and non-driver modules are never special.
                    if (driverName.Equals(software.DriverName, StringComparison.OrdinalIgnoreCase))
                    {
                        // The error code is "SETUP-A-" followed by the NotInstalledSError001
                        // value.
                        var errorCode = string.Format(
                            CultureInfo.CurrentCulture,
                            "SETUP-A-{0}",
                            Constants.NotInstalledSError001);
                        Logger.WriteDebugging(errorCode);
                        Logger.WriteUserInfo(
                            "{0}{1} / v{2} {3}({4})",
                            software.ModuleName,
                            Utilities.GetPortModule(software),
                            software.Installinfo.Version,
                            Resources.MSG_INSTALL_FAILED_SPECIAL,
                            errorCode);
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Contain list of native methods
        /// </summary>
        internal class NativeMethods
        {
            /// <summary>
            /// Get file path
            /// </summary>
            /// <param name="rfid"></param>
            /// <param name="dwFlags"></param>
            /// <param name="hToken"></param>
            /// <param name="ppszPath"></param>
            /// <returns></returns>
            [DllImport("Shell32.dll")]
            internal static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)]Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);
        }
    }
}
