using Install.Model.DeviceManager;
using Install.Model.ModuleManager;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Install.Model.ContentDataStorage
{
    /// <summary>
    /// Interface for data access
    /// <para>
    /// インストーラが使用するデータをアクセスする
    /// インターフェース
    /// </para>
    /// </summary>
    public interface IContentDataStorage
    {
        /// <summary>
        /// Search for content of the latest version
        /// <para>
        /// 最新バージョンのコンテンツをサーバーから検索
        /// </para>
        /// </summary>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <returns>サーバー上のコンテンツのバージョン</returns>
        /// <exception cref="NoNetworkConnectionException">WanにもLanにも接続されていない</exception>
        /// <exception cref="DownloadFailedException">サーバにアクセス不可能、またはコンテンツが空</exception>
        Task<Version> LoadContentVersion(CancellationToken cancellationToken);

        /// <summary>
        /// Get the model list for printer search filtering from the content.
        /// <para>
        /// コンテンツからプリンター検索フィルタリング対象機種一覧を取得する
        /// </para>
        /// </summary>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>

        Task<Collection<DeviceModelConfig>> LoadTargetListForSearchFilter(CancellationToken cancellationToken);

        /// <summary>
        /// Get the model list from the content.
        /// <para>
        /// コンテンツから機種一覧を取得する
        /// </para>
        /// </summary>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <param name="isFilter">Target model</param>
        /// <returns>コンテンツ上の機種一覧</returns>
        /// <exception cref="DownloadFailedException">サーバにアクセス不可能、またはコンテンツが空</exception>
        /// <exception cref="IOException">IO 例外が発生</exception>
        Task<Collection<DeviceModelInfo>> LoadTargetList(CancellationToken cancellationToken, bool isFilter = true);

        /// <summary>
        /// Get setting information of the module that matches the printer list from the content.
        /// <para>
        /// プリンターリストに調和する
        /// モジュールの設定情報をコンテンツから取得する
        /// </para>
        /// </summary>
        /// <param name="printerCollection">選択されたプリンターリスト</param>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <returns>各プリンターに対応するモジュールのリスト</returns>
        /// <exception cref="DownloadFailedException">サーバにアクセス不可能、またはコンテンツが空</exception>
        /// <exception cref="IOException">IO 例外が発生</exception>
        Task<Collection<ModuleConfig>> LoadModuleConfig(
            ObservableCollection<Printer> printerCollection, CancellationToken cancellationToken);

        /// <summary>
        /// Get package path from the content.
        /// <para>
        /// コンテンツからパッケージのパスを取得する
        /// </para>
        /// </summary>
        /// <param name="pkgurl">コンテンツからパッケージのurlパス</param>
        /// <param name="filename">パッケージのファイル名</param>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <returns>コンテンツからパッケージのパス</returns>
        Task<string> LoadPackagePath(string pkgurl, string filename, CancellationToken cancellationToken);
    }
}
