namespace Install.Model.ModuleManager
{
    using Common;
    using Common.Log;
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Threading.Tasks;

    /// <summary>
    /// Unpacks a zip package into this run's temporary folder (%TEMP%\GuidFolder), which the
    /// complete step deletes.
    /// </summary>
    public class ZipExtractor : IExtractor
    {
        /// <summary>
        /// Unpacks the package into a folder named after its module and itself in the temporary
        /// folder of this run, and points the command generator's installer path into that folder.
        /// </summary>
        /// <param name="cmdGenerator">cmdGenerator class</param>
        /// <returns>Path of the extracted folder, empty on failure (HresultException set)</returns>
        public async Task<string> ExtractPackage(CommandGenerator cmdGenerator)
        {
            Logger.WriteDebugging("START");
            string packagePath = cmdGenerator.PackagePath;
            string extractDir = Path.Combine(Path.GetTempPath(), SwitchPages.GuidFolder.ToString(), Path.GetFileName(Path.GetDirectoryName(packagePath)), Path.GetFileNameWithoutExtension(packagePath));
            try
            {
                await Task.Run(() => ZipFile.ExtractToDirectory(packagePath, extractDir, true)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
                cmdGenerator.HresultException = string.Format(CultureInfo.InvariantCulture, "APP-H{0:X}", ex.HResult);
                return string.Empty;
            }

            cmdGenerator.InstallerPath = Path.Combine(extractDir, cmdGenerator.InstallerPath ?? string.Empty);
            Logger.WriteDebugging("Extract : {0}", extractDir);
            Logger.WriteDebugging("END");
            return extractDir;
        }
    }
}
