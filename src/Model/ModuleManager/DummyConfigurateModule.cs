namespace Install.Model.ModuleManager
{
    using Common;
    using Common.Log;
    using ContentDataStorage;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This is the dummy module configurator: the modules come from the dummy data; the progress
    /// window steps the progress itself in dummy mode.
    /// </summary>
    public class DummyConfigurateModule : PropertyChangedBase, IConfigurateModule
    {
        /// <summary>
        /// progress
        /// </summary>
        private int progress;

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
        /// Gets or sets ModuleConfigList
        /// </summary>
        public Collection<ModuleConfig> ModuleConfigList { get; set; }

        /// <summary>
        /// Dummy module list for the selected printers
        /// </summary>
        /// <param name="printerCollection">Selected printer list</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>Task</returns>
        public async Task GetModuleConfigAsync(ObservableCollection<Printer> printerCollection, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging(Def.START);
            IContentDataStorage dataStorage = new DummyContentDataStorage();
            this.ModuleConfigList = await dataStorage.LoadModuleConfig(printerCollection, cancellationToken).ConfigureAwait(false);
            Logger.WriteDebugging(Def.END);
        }
    }
}
