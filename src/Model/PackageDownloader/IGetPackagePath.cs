using Install.Model.ModuleManager;
using System.Threading;
using System.Threading.Tasks;

namespace Install.Model.PackageDownloader
{
    /// <summary>
    /// Download the package file from the server and get the path 　
    /// <para>
    /// サーバーよりパッケージファイルをダウンロードして
    /// そのパスを取得する　
    /// </para>
    /// </summary>
    /// <remarks>
    /// PackageSearcher
    /// PackageDownloader
    /// PackageInstaller
    /// クラスはベースクラスが異なるが役割が似ていて
    /// コードの共通化を行えないので
    /// インターフェースを実装して規約を作って
    /// 参照元からはインターフェースで操作できるようにしています
    /// </remarks>
    public interface IGetPackagePath
    {
        /// <summary>
        /// Download the package from the server and get the path.
        /// <para>
        /// サーバーよりパッケージをダウンロードして
        /// そのパスを取得する。
        /// </para>
        /// </summary>
        /// <param name="software">Package file model</param>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <returns>package file path</returns>
        Task<string> PackageDownloadAsync(ModuleConfig software, CancellationToken cancellationToken);
    }
}
