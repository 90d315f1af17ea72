namespace Install.Model.ModuleManager
{
    using Common;
    using Common.Log;
    using ContentDataStorage;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Gets the modules for the selected printers from the content server, or from the dummy data
    /// in dummy mode.
    /// </summary>
    public class ConfigurateModule : PropertyChangedBase, IConfigurateModule
    {
        /// <summary>
        /// progress
        /// </summary>
        private int progress;

        /// <summary>
        /// Whether the modules come from the dummy data
        /// </summary>
        private readonly bool isDummyMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurateModule"/> class.
        /// </summary>
        /// <param name="isDummyMode">Whether the modules come from the dummy data</param>
        public ConfigurateModule(bool isDummyMode)
        {
            this.isDummyMode = isDummyMode;
        }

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
            IContentDataStorage dataStorage = this.isDummyMode ? new DummyContentDataStorage() : new ServerContentDataStorage();
            this.ModuleConfigList = await dataStorage.LoadModuleConfig(printerCollection, cancellationToken).ConfigureAwait(false);
            Logger.WriteDebugging("END");
        }
    }
}
