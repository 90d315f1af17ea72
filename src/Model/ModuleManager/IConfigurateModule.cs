using Install.Model.ContentDataStorage;
using Install.Model.DeviceManager;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Install.Model.ModuleManager
{
    /// <summary>
    /// Interface for composition of module
    /// <para>
    /// モジュールを構成するインターフェース
    /// </para>
    /// </summary>
    public interface IConfigurateModule
    {
        /// <summary>
        /// Get the setting information of the module progress
        /// <para>
        /// モジュールの設定情報の進行状況
        /// </para>
        /// </summary>
        int Progress { get; set; }

        /// <summary>
        /// Get configuration information of the module
        /// <para>
        /// モジュールの設定情報
        /// </para>
        /// </summary>
        Collection<ModuleConfig> ModuleConfigList { get; set; }

        /// <summary>
        /// Get the setting information of the module that matches the printer list 　<seealso cref="IModuleManager"/><seealso cref="IContentDataStorage"/>
        /// <para>
        /// プリンターリストに調和する　<seealso cref="IModuleManager"/><seealso cref="IContentDataStorage"/>　<see cref="ModuleConfig.ModuleDownloadPath"/>
        /// モジュールの設定情報を取得する
        /// </para>
        /// </summary>
        /// <param name="printerCollection">Selected printer list</param>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <returns>Task</returns>
        /// <exception cref="DownloadFailedException">サーバにアクセス不可能、またはコンテンツが空</exception>
        /// <exception cref="IOException">IO 例外が発生</exception>
        Task GetModuleConfigAsync(ObservableCollection<Printer> printerCollection, CancellationToken cancellationToken);
    }
}
