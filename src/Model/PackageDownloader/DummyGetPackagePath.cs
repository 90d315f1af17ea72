using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Install.Common.Log;
using Install.Model.ContentDataStorage;
using Install.Properties;

namespace Install.Model.PackageDownloader
{
    /// <summary>
    /// DummyGetPackagePath: the package path comes from the dummy data and the download is only
    /// shown, from 0 to 100 percent in about a second.
    /// </summary>
    public class DummyGetPackagePath : IGetPackagePath
    {
        /// <summary>
        /// Dummy download of the module's package
        /// </summary>
        /// <param name="software">Package file model</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>package file path</returns>
        public async Task<string> PackageDownloadAsync(ModuleConfig software, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            if (software == null)
            {
                return string.Empty;
            }

            software.InstallStatus = InstallStatus.Downloading;
            string localPath = await new DummyContentDataStorage().LoadPackagePath(software.Installinfo.PkgUrl, software.Installinfo.PackageName, cancellationToken).ConfigureAwait(false);
            for (int i = 0; i <= 100; i += 10)
            {
                // A cancel leaves the module not installed, as the real download does.
                if (cancellationToken.IsCancellationRequested)
                {
                    software.InstallStatus = InstallStatus.NotInstalled;
                    software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_NOTINSTALLED;
                    Logger.WriteDebugging("END");
                    return string.Empty;
                }

                software.Status = Resources.UI_INSTALL_PROGRESS_STATUS_DOWNLOADING.Replace("xx", i.ToString(CultureInfo.InvariantCulture));
                await Task.Delay(100).ConfigureAwait(false);
            }

            software.DownloadLocalPath = localPath;
            software.InstallStatus = InstallStatus.DownloadComplete;
            Logger.WriteDebugging("END");
            return localPath;
        }
    }
}
