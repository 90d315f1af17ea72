using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Install.Model;
using Install.Model.DeviceManager;
using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Install.Properties;
using Install.ViewModel.Command;

namespace Install.ViewModel
{
    /// <summary>
    /// Defines the <see cref="AddPrinterViewModel" />
    /// </summary>
    public class AddPrinterViewModel : PropertyChangedBase, IDisposable
    {
        /// <summary>
        /// Define cancelTokenSource
        /// </summary>
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Defines the isListboxEnabled
        /// </summary>
        private bool isListboxEnabled;

        /// <summary>
        /// Define isControlEnabled
        /// </summary>
        private bool isControlEnabled = true;

        /// <summary>
        /// Defines the resultModelList
        /// </summary>
        private ObservableCollection<DeviceModelInfo> resultModelList;

        /// <summary>
        /// Defines the selectedModel
        /// </summary>
        private DeviceModelInfo selectedModel;

        /// <summary>
        /// Defines the searchString
        /// </summary>
        private string searchString;

        /// <summary>
        /// Defines the strIpAddress
        /// </summary>
        private string strIpAddress;

        /// <summary>
        /// Define the is object dispose.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddPrinterViewModel"/> class.
        /// </summary>
        public AddPrinterViewModel()
        {
            // Wires the search, keystroke and generate commands; every command's can-execute is
            // always true, so the methods below do their own input checks.
            Logger.WriteDebugging("START");
            this.PrinterGenerator = PrinterGeneratorFactory.Create();
            this.ResultModelList = new ObservableCollection<DeviceModelInfo>();
            // The search handler is an async lambda behind a synchronous ICommand, so Execute
            // returns at the first await and any exception surfaces on the continuation rather
            // than at the caller.
            this.SearchModelCommand = new RelayCommand<string>(s => { return true; }, async s => await this.SearchModelAsync().ConfigureAwait(false));
            this.KeystrokesCommand = new RelayCommand<string>(s => { return true; }, s => this.Keystrokes());
            this.GeneratePrinterCommand = new RelayCommand<ICloseable>(s => { return true; }, s => this.GeneratePrinter(s));
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Control with Keyboard.
        /// </summary>
        private void Keystrokes()
        {
            Logger.WriteDebugging("Control + Enter Press");
        }

        /// <summary>
        /// Gets or sets the status searching.
        /// </summary>
        public bool IsSearching
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the isControlEnabled
        /// </summary>
        public bool IsControlEnabled
        {
            get
            {
                return this.isControlEnabled;
            }

            set
            {
                if (value != this.isControlEnabled)
                {
                    this.isControlEnabled = value;
                    this.OnPropertyChanged("IsControlEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the isListboxEnabled
        /// </summary>
        public bool IsListboxEnabled
        {
            get
            {
                return this.isListboxEnabled;
            }

            set
            {
                if (value != this.isListboxEnabled)
                {
                    this.isListboxEnabled = value;
                    this.OnPropertyChanged("IsListboxEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets the resultModelList
        /// </summary>
        public ObservableCollection<DeviceModelInfo> ResultModelList
        {
            get
            {
                return this.resultModelList;
            }

            set
            {
                if (value != this.resultModelList)
                {
                    this.resultModelList = value;
                    this.OnPropertyChanged("ResultModelList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selectedModel
        /// </summary>
        public DeviceModelInfo SelectedModel
        {
            get
            {
                return this.selectedModel;
            }

            set
            {
                if (value != this.selectedModel)
                {
                    this.selectedModel = value;
                    this.OnPropertyChanged("SelectedModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the searchString
        /// </summary>
        public string SearchString
        {
            get
            {
                return this.searchString;
            }

            set
            {
                if (value != this.searchString)
                {
                    this.searchString = value;
                    this.OnPropertyChanged("SearchString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IpAddress
        /// </summary>
        public string IpAddress
        {
            get
            {
                return this.strIpAddress;
            }

            set
            {
                if (value != this.strIpAddress)
                {
                    this.strIpAddress = value;
                    this.OnPropertyChanged("IpAddress");
                }
            }
        }

        /// <summary>
        /// Gets or sets the PrinterGenerator
        /// </summary>
        public IPrinterGenerator PrinterGenerator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the GeneratedPrinter
        /// </summary>
        public Printer GeneratedPrinter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SearchModelCommand
        /// </summary>
        public ICommand SearchModelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the KeystrokesCommand
        /// </summary>
        public ICommand KeystrokesCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the GeneratePrinterCommand
        /// </summary>
        public ICommand GeneratePrinterCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The InitializeAsync
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        public async Task InitializeAsync()
        {
            // Loads the model list into the generator using the token this view model owns;
            // Dispose disposes that source and sets it to null, so this must not be awaited after
            // disposal.
            await this.PrinterGenerator.GetModelListAsync(cancelTokenSource.Token).ConfigureAwait(false);
        }

        /// <summary>
        /// The SearchModelAsync
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        private async Task SearchModelAsync()
        {
            Logger.WriteDebugging("START");
            // An empty or null search string shows a warning and returns before any state flag
            // changes, so the list and controls keep their previous state.
            if (string.IsNullOrEmpty(this.SearchString))
            {
                ConfirmMessageSettings settings = new ConfirmMessageSettings
                {
                    MessageType = MessageType.WarningError,
                    MessageHeader = Resources.UI_WARNING_TITLE,
                    MessageContent = Resources.MSG_EMPTY_PRINTER_NAME
                };
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(settings);
                return;
            }

            // Controls are disabled for the length of the search; CheckModelList always turns them
            // back on, but only after FilterModelListAsync returns.
            this.IsSearching = true;
            this.IsControlEnabled = false;
            this.IsListboxEnabled = true;

            // Clears the old collection first, then replaces the reference with the filtered
            // result, raising ResultModelList so bindings pick up the new collection.
            this.ResultModelList.Clear();
            this.ResultModelList = await this.PrinterGenerator.FilterModelListAsync(this.SearchString).ConfigureAwait(false);
            // Runs after ConfigureAwait(false), so it may execute off the UI thread; that is why
            // the list add inside it goes through the dispatcher.
            this.CheckModelList();
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Method Check Model Found or Not Found.
        /// </summary>
        private void CheckModelList()
        {
            // An empty result is shown as a single placeholder row carrying the not-found message,
            // and the list box is disabled so that row cannot be picked as a model.
            if (this.ResultModelList.Count == 0)
            {
                DeviceModelInfo deviceModelInfo = new DeviceModelInfo();
                deviceModelInfo.Model = Resources.MSG_NO_FOUND_ANY_MODELNAME;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.ResultModelList.Add(deviceModelInfo);
                });

                // The list stays disabled until the next search sets IsListboxEnabled back to
                // true.
                this.IsListboxEnabled = false;
            }

            this.IsSearching = false;
            this.IsControlEnabled = true;
        }

        /// <summary>
        /// The GeneratePrinter.
        /// </summary>
        /// <param name="closeable">The closeable<see cref="ICloseable"/>.</param>
        private void GeneratePrinter(ICloseable closeable)
        {
            Logger.WriteDebugging("START");
            // A model must be selected before the address is checked; each failure shows its own
            // warning and leaves the dialog open.
            if (this.SelectedModel == null)
            {
                this.DefineMessageConfirm(Resources.MSG_NO_PRINTER_MODEL_SELECTED);
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return;
            }

            // The address is validated by the generator; the later Generate call reads the
            // generator's IpAddress, not this view model's IpAddress string.
            if (!this.PrinterGenerator.HasValidAddress(this.IpAddress))
            {
                this.DefineMessageConfirm(Resources.MSG_EMPTY_IP_ADDRESS);
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return;
            }

            // Write log GA
            this.GeneratePrinterWriteLogGA();

            // The dialog closes only after the analytics events are sent; a null closeable still
            // generates the printer but leaves the window open.
            if (closeable != null)
            {
                closeable.Close();
            }
        }

        /// <summary>
        /// The GeneratePrinterWriteLogGA.
        /// </summary>
        private void GeneratePrinterWriteLogGA()
        {
            // GeneratedPrinter may be null here; callers reading it after the dialog closes must
            // handle that case.
            this.GeneratedPrinter = this.PrinterGenerator.Generate(this.SelectedModel.Model, this.PrinterGenerator.IpAddress.ToString());
            string strDecisionState;
            if (this.GeneratedPrinter != null)
            {
                // Destination is copied from the selected model because Generate receives only the
                // model name and address.
                this.GeneratedPrinter.Destination = this.SelectedModel.Destination;
                // The event label has the form "<printer name> /<connection type>", for example
                // "ModelX /Network".
                string label = this.GeneratedPrinter.Name + " /" + this.GeneratedPrinter.ConnectionType.ToString();
                strDecisionState = "Manual/Found";
                // Two events are sent per outcome: one keyed by the decision state and one keyed
                // by the raw search text, both with the same label and value 1.
                Logger.WriteGASendEvent("PrinterSearch", strDecisionState, label, GAConstants.GANUMBER);
                Logger.WriteGASendEvent("PrinterSearch", this.SearchString, label, GAConstants.GANUMBER);
            }
            else
            {
                // On failure, "-" stands in for the model label so both events are still sent.
                strDecisionState = "Manual/Not Found";
                Logger.WriteGASendEvent("PrinterSearch", strDecisionState, "-", GAConstants.GANUMBER);
                Logger.WriteGASendEvent("PrinterSearch", this.SearchString, "-", GAConstants.GANUMBER);
            }
        }

        /// <summary>
        /// Define Message Box Confirm.
        /// </summary>
        /// <param name="messageContent">Message log error.</param>
        private void DefineMessageConfirm(string messageContent)
        {
            ConfirmMessageSettings settings = new ConfirmMessageSettings
            {
                MessageType = MessageType.WarningError,
                MessageHeader = Resources.UI_WARNING_TITLE,
                MessageContent = messageContent
            };
            ConfirmMessageUtils.ShowConfirmMessageOverPopup(settings);
        }

        /// <summary>
        /// Dispose pattern.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets or sets a value indicating the disposing.
        /// </summary>
        /// <param name="disposing">A value indicating whether disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against repeated calls; the token source is disposed only on the explicit
            // Dispose path, and there is no finalizer cleanup.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.cancelTokenSource.Dispose();
                    this.cancelTokenSource = null;
                }

                this.disposedValue = true;
            }
        }
    }
}
