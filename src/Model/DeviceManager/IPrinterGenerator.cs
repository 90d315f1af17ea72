using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Install.Model.DeviceManager
{
    /// <summary>
    /// プリンターを生成するクラスのインターフェース
    /// </summary>
    public interface IPrinterGenerator
    {
        /// <summary>
        /// Model list ruled out by xml file. (Filtered model)
        /// <para>
        /// xmlファイルから除外されたモデル一覧。(フィルタリングされた機種一覧)
        /// </para>
        /// </summary>
        Collection<DeviceModelInfo> ModelList { get; set; }

        /// <summary>
        /// Model list not ruled out by xml file. (Not filtered model)
        /// <para>
        /// xmlファイルから除外されていないモデル一覧。(フィルタリングされていない機種一覧)
        /// </para>
        /// </summary>
        Collection<DeviceModelInfo> ModelListNotFilter { get; set; }   

        /// <summary>
        /// The current printer IP address.
        /// <para>
        /// 現在のプリンタのIPアドレス
        /// </para>
        /// </summary>
        IPAddress IpAddress { get; set; }

        /// <summary>
        /// Get the model list.
        /// <para>
        /// 機種一覧を取得する
        /// </para>
        /// </summary>
        /// <returns>Task</returns>
        Task GetModelListAsync(CancellationToken cancellationtoken);

        /// <summary>
        /// Check whether IP address formatted correctly.
        /// <para>
        /// 正しいフォーマットであるかをチェックする
        /// </para>
        /// </summary>
        /// <param name="strIpAddress">IP address strings</param>
        /// <returns>Is the IP address IP address (IPv4) format recognized</returns>
        bool HasValidAddress(string strIpAddress);

        /// <summary>
        /// プリンターの機種名とIPアドレスからプリンターを生成する
        /// <para>
        /// Generates printer from the model name and IP address of printer.
        /// </para>
        /// </summary>
        /// <param name="model">プリンタの機種名 Model name of printer</param>
        /// <param name="strIpAddress">IP アドレス IP address</param>
        /// <returns>プリンタ一覧 List of printer</returns>
        Printer Generate(string model, string strIpAddress);

        /// <summary>
        /// Filter target list by search string.
        /// <para>
        /// 検索文字列による対象機種一覧の絞込み
        /// </para>
        /// </summary>
        /// <param name="searchString">String</param>
        /// <returns>Task</returns>
        Task<ObservableCollection<DeviceModelInfo>> FilterModelListAsync(string searchString);
    }
}
