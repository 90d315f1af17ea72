namespace Install.Model.ModuleManager
{
    using Common;
    using Common.Log;
    using ContentDataStorage;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Gets the modules for the selected printers from the content server.
    /// </summary>
    public class ConfigurateModule : PropertyChangedBase, IConfigurateModule
    {
        /// <summary>
        /// progress
        /// </summary>
        private int progress;

        /// <summary>
        /// Gets or sets the progress (0 to 100); the content storage raises it as each model's
        /// modules are loaded.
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
        /// Gets or sets the modules found by the last GetModuleConfigAsync, null when they could not
        /// be loaded.
        /// </summary>
        public Collection<ModuleConfig> ModuleConfigList { get; set; }

        /// <summary>
        /// Loads the modules that fit the selected printers.
        /// </summary>
        /// <param name="printerCollection">Selected printer list</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>Task</returns>
        public async Task GetModuleConfigAsync(ObservableCollection<Printer> printerCollection, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            IContentDataStorage dataStorage = new ServerContentDataStorage();
            this.ModuleConfigList = await dataStorage.LoadModuleConfig(printerCollection, cancellationToken).ConfigureAwait(false);
            Logger.WriteDebugging("END");
        }
    }
}
