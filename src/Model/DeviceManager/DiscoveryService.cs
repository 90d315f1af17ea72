/*
 * Finds target printers for the installer: it loads the list of device models to search for, then
 * runs a USB search and a network search at the same time and merges their results into one
 * collection. DiscoveryAsync drives the flow, CheckModelConfigList guards against an empty model
 * list, and GetPrinterListAsync runs the two searches. ModelConfigList is kept between calls, so a
 * re-search reuses the list loaded by an earlier first search. CommunityName, Progress and
 * IsCancelButton raise property-change notifications for bound views.
 */
namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;
    using ContentDataStorage;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This is discovery service class
    /// </summary>
    public class DiscoveryService : PropertyChangedBase, IDiscoveryService
    {
        /// <summary>
        /// Variable for store community name.
        /// </summary>
        private string community = "public";

        /// <summary>
        /// Variable for store discovery progress.
        /// </summary>
        private int progress;

        /// <summary>
        /// Variable for show or hide cancel button.
        /// </summary>
        private bool isCancelButton;

        /// <summary>
        /// Gets or sets community name.
        /// </summary>
        public string CommunityName
        {
            get
            {
                return this.community;
            }

            set
            {
                // Notifies only on a real change; Progress and IsCancelButton notify on every set,
                // even when the value is the same.
                if (value != this.community)
                {
                    this.community = value;
                    this.OnPropertyChanged("CommunityName");
                }
            }
        }

        /// <summary>
        /// Gets or sets ModelConfigList
        /// </summary>
        public Collection<DeviceModelConfig> ModelConfigList { get; set; }

        /// <summary>
        /// Gets or sets discovery progress.
        /// </summary>
        public int Progress
        {
            get
            {
                return this.progress;
            }

            set
            {
                this.progress = value;
                this.OnPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Gets or sets enable or disable cancel button.
        /// </summary>
        public bool IsCancelButton
        {
            get
            {
                return this.isCancelButton;
            }

            set
            {
                this.isCancelButton = value;
                this.OnPropertyChanged("IsCancelButton");
            }
        }

        /// <summary>
        /// This function is to resolve ID of printer.
        /// </summary>
        /// <param name="isResearch">re search or not</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>list of target printers</returns>
        public async Task<ObservableCollection<Printer>> DiscoveryAsync(bool isResearch, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging(Common.Def.START);
            ObservableCollection<Printer> lstPrinter = new ObservableCollection<Printer>();
            try
            {
                // A first search fetches the model list from the server; a re-search skips the
                // fetch and depends on ModelConfigList already being filled by an earlier call.
                if (!isResearch)
                {            
                    IContentDataStorage dataStorage = new ServerContentDataStorage();
                    ModelConfigList = await dataStorage.LoadTargetListForSearchFilter(cancellationToken).ConfigureAwait(false);
                    IsCancelButton = false;
                    // Cancellation is checked only after the model list has loaded, and it yields
                    // the empty collection created above.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return lstPrinter;
                    }
                }
                else
                {
                    IsCancelButton = false;
                    // A re-search waits one second before searching again.
                    await Task.Delay(1000).ConfigureAwait(false);
                }

                // The collection passed in isn't read; the result replaces it and is null when
                // there is no model list.
                lstPrinter = await CheckModelConfigList(lstPrinter, cancellationToken).ConfigureAwait(false);
                Logger.WriteDebugging(Common.Def.END);
            }
            catch (Exception e)
            {
                // Exceptions, including failures from either search, are logged and swallowed, so
                // the caller gets whatever lstPrinter held at that point, usually the empty
                // collection.
                Logger.WriteError(e);
            }

            return lstPrinter;
        }

        public async Task<ObservableCollection<Printer>> CheckModelConfigList(ObservableCollection<Printer> lstPrinter, CancellationToken cancellationToken)
        {
            // Returns null rather than an empty collection, so callers of DiscoveryAsync must
            // handle a null result.
            if (ModelConfigList == null || ModelConfigList.Count == 0)
            {
                Logger.WriteDebugging("Get target list from server fail");
                return null;
            }

            return await GetPrinterListAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets printer list
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>Task<ObservableCollection<Printer>></returns>
        private async Task<ObservableCollection<Printer>> GetPrinterListAsync(CancellationToken cancellationToken)
        {
            ObservableCollection<Printer> lstPrinter = new ObservableCollection<Printer>();
            // The USB search takes no cancellation token; only the network search can be
            // cancelled.
            Task < List<Printer> > usbTask = USBDiscoveryService.USBDiscoveryAsync(ModelConfigList);
            Task<List<Printer>> netTask = NetworkDiscoveryService.NetworkDiscoveryAsync(ModelConfigList, cancellationToken);
            // Both searches are already running when this awaits them. If either one faults, the
            // exception is rethrown here. The network results are added before the USB results.
            await Task.WhenAll(usbTask, netTask).ConfigureAwait(false);

            (await netTask.ConfigureAwait(false)).ForEach(lstPrinter.Add);
            (await usbTask.ConfigureAwait(false)).ForEach(lstPrinter.Add);

            Logger.WriteDebugging("lstPrinter : {0}", lstPrinter.Count);
            return lstPrinter;
        }
    }
}
