using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Install.Model.DeviceManager
{
    /// <summary>
    /// Interface for search printer.
    /// <para>
    /// プリンター検索用インターフェース
    /// </para>
    /// </summary>
    public interface IDiscoveryService
    {
        /// <summary>
        /// Search progress of printer
        /// <para>
        /// プリンター検索の進行状況
        /// </para>
        /// </summary>
        int Progress { get; set; }

        /// <summary>
        /// SNMP COMMUNITY NAME
        /// <para>
        /// SNMP コミュニティー名
        /// </para>
        /// </summary>
        /// <remarks>
        /// SNMP読み込みを行わない場合はnullにする事が出来る
        /// </remarks>
        string CommunityName { get; set; }

        /// <summary>
        /// Search stop button status.
        /// <para>
        /// プリンター検索停止ボタンの状態。
        /// </para>
        /// </summary>
        bool IsCancelButton { get; set; }

        /// <summary>
        /// Target List
        /// <para>
        /// 対象機種一覧
        /// </para>
        /// </summary>
        Collection<DeviceModelConfig> ModelConfigList { get; set; }

        /// <summary>
        /// Search for printers.
        /// <para>
        /// プリンター検索を行う
        /// </para>
        /// </summary>
        /// <param name="isResearch">Whether to research</param>
        /// <param name="cancellationToken">キャンセルリクエストを伝播するために使用される<see cref="CancellationToken"/></param>
        /// <returns></returns>
        /// <exception cref="DisposedException">内部で使用しているSNMP通信クラスがすでに破棄されている</exception>
        Task<ObservableCollection<Printer>> DiscoveryAsync(bool isResearch, CancellationToken cancellationToken);
    }
}
