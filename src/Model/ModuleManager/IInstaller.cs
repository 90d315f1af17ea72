using Install.Model.DeviceManager;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Install.Model.ModuleManager
{
    /// <summary>
    /// Interface for installer
    /// <para>
    /// インストーラーに使用するインターフェース
    /// </para>
    /// </summary>
    public interface IInstaller
    {
        /// <summary>
        /// Print install software standards.
        /// <para>
        /// プリンターにインストールするソフトウェアを決めるを行う
        /// </para>
        /// </summary>
        /// <param name="software">install software list</param>
        /// <param name="listLocalPrinter">local printer list</param>
        /// <returns>Task</returns>
        Task InstallPackageAsync(ModuleConfig software, List<LocalPrinter> listLocalPrinter);

        /// <summary>
        /// Gets the value of the exit code from the installer startup process.
        /// <para>
        /// インストーラー起動プロセスから終了コードの値を取得する。
        /// </para>
        /// </summary>
        /// <returns>exitcode from installer startup process.</returns>
        int GetExitCodeInstall();
    }
}
