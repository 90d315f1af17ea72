using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Install.Model.ExecuteChecker
{
    /// <summary>
    /// Interface for preexecution inspection.
    /// <para>
    /// 事前実行検査用のインターフェース
    /// </para>
    /// </summary>
    /// <remarks>
    /// オンラインには　ネットワーク通信が成功した場合でも
    /// サーバーが応答しない可能性がある
    /// その場合自動的に切り替えは行わない
    /// 後々必要であればここに追記する
    /// </remarks>
    public interface IExecuteConditionChecker
    {
        /// <summary>
        /// Content and Installer version for this server Checking.
        /// <para>
        /// サーバー上のコンテンツとインストーラが対応しているバージョン判定用のバージョン。
        /// </para>
        /// </summary>
        Version ServerIFVersion { get; set; }

        /// <summary>
        /// Check the conditions of contents on server.
        /// <para>
        /// サーバー上のコンテンツの条件をチェックする。
        /// </para>
        /// </summary>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <returns>task</returns>
        /// <exception cref="NoNetworkConnectionException">WanにもLanにも接続されていない</exception>
        /// <exception cref="DownloadFailedException">サーバにアクセス不可能、またはコンテンツが空</exception>
        /// <exception cref="NotSupportedInstallerException">インストーラが古い</exception>
        Task CheckContentServerAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Server version judged by compatibility.
        /// <para>
        /// 互換性で判定されたサーバーのバージョン。
        /// </para>
        /// </summary>
        /// <remarks>
        /// サーバーから取得したバージョンと互換性判定用のバージョンを比較して返す。
        /// 互換性判定用のバージョンはインストーラーが対応しているバージョン
        /// </remarks>
        /// <remarks>
        /// バージョンは表示用文字列として設計されているので
        /// バージョンによって
        /// 新(現機種)を返すときと
        /// 旧(新機種)を返すときがあるので
        /// 引数で判断する必要がある
        /// </remarks>
        /// <param name="version">比較バージョン</param>
        /// <returns>判定結果</returns>
        bool EqualsSupportVersion(Version version);
    }
}
