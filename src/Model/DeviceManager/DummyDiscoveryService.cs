namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;
    using ContentDataStorage;
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This is the dummy discovery service.
    /// </summary>
    public class DummyDiscoveryService : PropertyChangedBase, IDiscoveryService
    {
        /// <summary>
        /// community name.
        /// </summary>
        private string community = "public";

        /// <summary>
        /// posssible cancel or not.
        /// </summary>
        private bool isCancelButton;

        /// <summary>
        /// progress
        /// </summary>
        private int progress;

        /// <summary>
        /// Gets or sets CommunityName
        /// </summary>
        public string CommunityName
        {
            get
            {
                return this.community;
            }

            set
            {
                if (value != this.community)
                {
                    this.community = value;
                    this.OnPropertyChanged("CommunityName");
                }
            }
        }

        /// <summary>
        /// Gets or sets IsCancelButton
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
        /// Gets or sets Progress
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
        /// Gets or sets ModelConfigList
        /// </summary>
        public System.Collections.ObjectModel.Collection<DeviceModelConfig> ModelConfigList { get; set; }

        /// <summary>
        /// Dummy search network device
        /// </summary>
        /// <param name="isResearch">re search or not</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>ICollection of printers</returns>
        public async Task<ObservableCollection<Printer>> DiscoveryAsync(bool isResearch, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging(Def.START);
            IContentDataStorage dataStorage = new DummyContentDataStorage();
            ObservableCollection<Printer> lstPrinter = new ObservableCollection<Printer>();
            await this.DummyProgressAsync(cancellationToken).ConfigureAwait(false);
            // Fixed sample printers are returned so the UI can be run without real devices.
            lstPrinter.Add(new Printer("Network Printer A", "1.1.1.1", "プリンタ1", true));
            lstPrinter.Add(new Printer("USB Printer B", "USB", string.Empty, true));
            ModelConfigList = await dataStorage.LoadTargetListForSearchFilter(cancellationToken).ConfigureAwait(false);
           
            Logger.WriteDebugging("lstPrinter : {0}", lstPrinter.Count);
            Logger.WriteDebugging(Def.END);
            
            return lstPrinter;
        }

        /// <summary>
        /// Dummy progressbar search network device
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>Task<int></returns>
        private async Task DummyProgressAsync(CancellationToken cancellationToken)
        {
            try
            {
                for (int i = 0; i <= Constants.PROGRESS_MAX; i++)
                {
                    this.Progress = i;
                    // Progress goes from 0 to 100 in about a second with 10 ms steps; resuming on
                    // the captured context keeps Progress updates on the calling thread.
                    await Task.Delay(10).ConfigureAwait(true);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // The cancellation is caught and logged below, so discovery still returns
                        // the sample printers after a cancel.
                        throw new TaskCanceledException();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteError(e);
            }
        }
    }
}
