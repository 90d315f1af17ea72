namespace Install.Model.ModuleManager
{
    using Common.Log;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// An exe package is its own installer: nothing is unpacked, it runs where it was downloaded.
    /// </summary>
    public class ExeExtractor : IExtractor
    {
        /// <summary>
        /// Points the command generator's installer path at the package itself.
        /// </summary>
        /// <param name="cmdGenerator">cmdGenerator class</param>
        /// <returns>Folder of the package</returns>
        public Task<string> ExtractPackage(CommandGenerator cmdGenerator)
        {
            Logger.WriteDebugging("START");
            cmdGenerator.InstallerPath = cmdGenerator.PackagePath;
            Logger.WriteDebugging("END");
            return Task.FromResult(Path.GetDirectoryName(cmdGenerator.PackagePath));
        }
    }
}
