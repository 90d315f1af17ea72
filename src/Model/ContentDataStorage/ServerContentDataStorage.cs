/*
 * Fetches installer content from the configured content server: the server version file, the
 * target product list, the module list for each matched printer model, and package download URLs.
 * Every file download goes through DownloadSettingFile, which first checks the server for an
 * update lock, then downloads in a loop that repeats only while the user picks retry, and returns
 * the local file path or null. After ParseData reads a downloaded XML file, the file is deleted.
 * The isLoadModuleList flag, set when module loading starts, changes how errors are reported.
 * Module-loading progress is pushed into the shared ConfigurateModuleFactory progress value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Install.Model.DeviceManager;
using Install.Model.ModuleManager;
using Install.Properties;

namespace Install.Model.ContentDataStorage
{
    /// <summary>
    /// Class ServerContentDataStorage.
    /// </summary>
    public class ServerContentDataStorage : IContentDataStorage
    {
        /// <summary>
        /// The parse data
        /// </summary>
        private ParseData parseData = new ParseData();

        /// <summary>
        /// The model filter
        /// </summary>
        private ModelListFilter modelFilter = new ModelListFilter();

        /// <summary>
        /// The is load module list
        /// </summary>
        private bool isLoadModuleList;

        /// <summary>
        /// Loads the content version.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<Version> LoadContentVersion(CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            // The local copy always has the same name in the app data folder, so each call
            // overwrites the previous download.
            string serverurl = $"{Settings.Default.ContentServerURL.Trim()}/easysetup/IFInfo.xml";
            string filePathServerIF = Utilities.GetAppDataFolder("IFInfo.xml");

            // Null here covers a locked server, a failed URL check and a download error; the
            // matching dialog has already been shown by then.
            string downloadedFile = await this.DownloadSettingFile(serverurl, filePathServerIF, cancellationToken).ConfigureAwait(false);
            if (downloadedFile != null)
            {
                // GetVersionAsync parses the file and deletes it. If parsing yields null, it shows
                // the parse-error dialog and returns null.
                return await this.GetVersionAsync(filePathServerIF).ConfigureAwait(false);
            }

            Logger.WriteDebugging("Check value null");
            Logger.WriteDebugging("END");
            // The caller gets null both for download failures and for a locked server, so it
            // cannot tell these cases apart from the result.
            return null;
        }

        /// <summary>
        /// Loads the target list.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<Collection<DeviceModelInfo>> LoadTargetList(CancellationToken cancellationToken, bool isFilter = true)
        {
            // Nothing is downloaded here. The model configs come from the discovery service and
            // are converted on a background thread. The cancellation token is not passed on.
            return await Task.Run(() =>
            {
                Logger.WriteDebugging("START");
                // The result is null when the discovery service has no config list, after the
                // parse-error dialog is shown.
                return this.GetDeviceModelInfos(DiscoveryServiceFactory.Create().ModelConfigList, isFilter);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the target list.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<Collection<DeviceModelConfig>> LoadTargetListForSearchFilter(CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            // The product list is saved under a fixed local name and parsed straight away. The
            // result is null if the download fails or the parse returns null.
            string serverurl = $"{Settings.Default.ContentServerURL.Trim()}/easysetup/Products/TargetProductList.xml";
            string filePathTargetList = Utilities.GetAppDataFolder("TargetProductList.xml");

            string downloadedFile = await this.DownloadSettingFile(serverurl, filePathTargetList, cancellationToken).ConfigureAwait(false);
            if (downloadedFile != null)
            {
                return await this.GetDeviceModelConfigsForSearchFilterAsync(filePathTargetList).ConfigureAwait(false);
            }

            Logger.WriteDebugging("END");
            return null;
        }

        /// <summary>
        /// Loads the module configuration.
        /// </summary>
        /// <param name="printerCollection">The printer collection.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<Collection<ModuleConfig>> LoadModuleConfig(ObservableCollection<Printer> printerCollection, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            IPrinterGenerator factory = PrinterGeneratorFactory.Create();
            // The factory's model list has to be fetched first, because GetModelList matches
            // printers against factory.ModelListNotFilter.
            await factory.GetModelListAsync(cancellationToken).ConfigureAwait(false);

            // With nothing to match against, progress is forced to its maximum so any progress
            // display completes, and null is returned.
            if (printerCollection == null || factory.ModelList == null)
            {
                ConfigurateModuleFactory.Create().Progress = Constants.PROGRESS_MAX;
                return null;
            }

            return await this.GetModuleConfigList(factory, printerCollection, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the module configuration list.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="printerCollection">The printer collection.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<Collection<ModuleConfig>> GetModuleConfigList(IPrinterGenerator factory, ObservableCollection<Printer> printerCollection, CancellationToken cancellationToken)
        {
            // This method is public, so a caller that already holds a filled factory can use it
            // directly. Both arguments must be non-null, or the no-work exit is taken.
            if (printerCollection != null && factory != null)
            {
                // The flag is raised before any download, so every error from here on is reported
                // with its code.
                this.isLoadModuleList = true;
                Collection<DeviceModelInfo> modelList = this.GetModelList(printerCollection, factory);
                // With no matched printers nothing is downloaded. This check also keeps the
                // per-model progress division in the private overload from dividing by zero.
                if (modelList.Count > 0)
                {
                    return await this.GetModuleConfigList(modelList, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    return this.FinishLoadModuleConfig();
                }
            }
            else
            {
                return this.FinishLoadModuleConfig();
            }
        }

        /// <summary>
        /// Loads the package path.
        /// </summary>
        /// <param name="pkgurl">The pkgurl.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<string> LoadPackagePath(string pkgurl, string filename, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            // Cancellation is checked only once, before the work starts. A cancelled call returns
            // an empty string, the same result as missing inputs.
            if (!cancellationToken.IsCancellationRequested)
            {
                return await Task.Run(() =>
                {
                    return this.GetPackagePath(pkgurl, filename);
                }).ConfigureAwait(false);
            }
            else
            {
                Logger.WriteDebugging("END");
                return string.Empty;
            }
        }

        /// <summary>
        /// Finishes the loading module configuration.
        /// </summary>
        /// <returns></returns>
        private Collection<ModuleConfig> FinishLoadModuleConfig()
        {
            // Shared exit for module loading when there is nothing to load. Progress is set to its
            // maximum so the display finishes even though the result is null.
            ConfigurateModuleFactory.Create().Progress = Constants.PROGRESS_MAX;
            Logger.WriteDebugging("Check value null");
            Logger.WriteDebugging("END");
            return null;
        }

        /// <summary>
        /// Gets the model list.
        /// </summary>
        /// <param name="printerCollection">The printer collection.</param>
        /// <param name="factory">The factory.</param>
        /// <returns></returns>
        private Collection<DeviceModelInfo> GetModelList(ObservableCollection<Printer> printerCollection, IPrinterGenerator factory)
        {
            // One entry is added per printer that has a matching model, so a printer without a
            // match is dropped without any message.
            Collection<DeviceModelInfo> modelList = new Collection<DeviceModelInfo>();
            foreach (Printer printer in printerCollection)
            {
                // A model matches when Model equals the printer name and Destination equals the
                // printer destination, both case-insensitively; the first match wins. Two printers
                // with the same name and destination add the same object twice.
                // GetListModuleConfigAsync later skips that duplicate.
                DeviceModelInfo model = factory.ModelListNotFilter.FirstOrDefault(x => x.Model.Equals(printer.Name, StringComparison.OrdinalIgnoreCase) && x.Destination.Equals(printer.Destination, StringComparison.OrdinalIgnoreCase));
                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }

        /// <summary>
        /// Gets the package path.
        /// </summary>
        /// <param name="pkgurl">The pkgurl.</param>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        private string GetPackagePath(string pkgurl, string filename)
        {
            if (!string.IsNullOrEmpty(pkgurl) && !string.IsNullOrEmpty(filename))
            {
                // pkgurl is expected to name the PackageInfo.xml file; that name is swapped for
                // the requested file. For example, "A\\B\\PackageInfo.xml" with "setup.exe" gives
                // "A\\B\\setup.exe". If pkgurl lacks that name, the string stays as it is and the
                // filename is not added.
                string relativePath = pkgurl.Replace("PackageInfo.xml", filename);
                // Backslashes become URL slashes, so the example becomes
                // "<server>/package/A/B/setup.exe".
                string path = $"{Settings.Default.ContentServerURL.Trim()}/package/{relativePath.Replace("\\", "/")}";
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return path;
            }

            // A null or empty URL or filename gives an empty string, not null.
            return string.Empty;
        }

        /// <summary>
        /// Downloads the setting file.
        /// </summary>
        /// <param name="serverurl">The serverurl.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        private async Task<string> DownloadSettingFile(string serverurl, string filename, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            // These defaults mean that a failed URL check passes a null task and false into
            // GetFileSetting, which then takes its failure path.
            bool downloadSuccess = false;
            Task<string> downloadTask = null;

            if (await this.IsCheckURL().ConfigureAwait(false))
            {
                Dictionary<Task<string>, bool> dicResult = await this.DownloadProgressAsync(serverurl, filename, cancellationToken).ConfigureAwait(false);

                // DownloadProgressAsync returns a dictionary with exactly one entry, used only to
                // carry the final task and its success flag together.
                downloadTask = dicResult.FirstOrDefault().Key;
                downloadSuccess = dicResult.FirstOrDefault().Value;
            }
            else
            {
                // No download was tried; this step explains why to the user, using either the
                // helper's exception message or the config-file error dialog.
                this.DownloadSettingFileError();
            }

            // Returns the downloaded path on success; otherwise it may step back a page and
            // returns null.
            return await this.GetFileSetting(downloadTask, downloadSuccess).ConfigureAwait(false);
        }

        /// <summary>
        /// Determines whether [is check URL].
        /// </summary>
        /// <returns></returns>
        private async Task<bool> IsCheckURL()
        {
            // Update.lock on the server means the content is being updated, so downloads are
            // refused. During module loading, CONF-00 is stored in Utilities.ErrorCodeXML, so the
            // dialog raised afterwards shows that code.
            if (await DownloadHelper.IsUrlExist($"{Settings.Default.ContentServerURL.Trim()}/easysetup/Update.lock").ConfigureAwait(false))
            {
                if (this.isLoadModuleList)
                {
                    Utilities.ErrorCodeXML = "CONF-00";
                    Logger.WriteDebugging("Sever is updating : {0}", "CONF-00");
                    Logger.WriteInfo("Sever is updating : {0}", "CONF-00");
                    Logger.WriteGASendEvent("ExceptionError", Utilities.ErrorCodeXML, Utilities.ErrorCodeXML, GAConstants.GANUMBER);
                }

                return false;
            }

            // Reached only when no lock was found on the first query.
            return await this.CheckException().ConfigureAwait(false);
        }

        /// <summary>
        /// Checks the exception.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckException()
        {
            // An exception flagged by DownloadHelper (for example during the URL query above)
            // blocks the download. DownloadSettingFileError then shows the helper's own message.
            if (DownloadHelper.IsException)
            {
                return false;
            }

            // Passing requires a non-empty server URL setting, and the lock file must still be
            // absent on a second query to the server.
            return !string.IsNullOrEmpty(Settings.Default.ContentServerURL.Trim()) && !await DownloadHelper.IsUrlExist($"{Settings.Default.ContentServerURL.Trim()}/easysetup/Update.lock").ConfigureAwait(false);
        }

        /// <summary>
        /// Downloads the setting file error.
        /// </summary>
        private void DownloadSettingFileError()
        {
            Logger.WriteDebugging("START");
            // When an exception is flagged, its status code is logged and sent as an event, and
            // DownloadHelper shows the message itself. No page navigation happens on this branch.
            if (DownloadHelper.IsException)
            {
                Logger.WriteDebugging(DownloadHelper.StatusCode);
                Logger.WriteInfo("Value : {0}", DownloadHelper.StatusCode);
                Logger.WriteGASendEvent("ExceptionError", DownloadHelper.StatusCode, DownloadHelper.StatusCode, GAConstants.GANUMBER);
                DownloadHelper.ShowMessageException();
            }
            else
            {
                string msgErrorXML = string.Empty;
                // The empty string is the default error text. The callee swaps it for
                // Utilities.ErrorCodeXML while module loading is active.
                this.SubDownloadSettingFileError(msgErrorXML);
            }

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Subs the download setting file error.
        /// </summary>
        private void SubDownloadSettingFileError(string msgErrorXML)
        {
            if (this.isLoadModuleList)
            {
                msgErrorXML = Utilities.ErrorCodeXML;
            }

            Utilities.RunInUiThreadSync(() =>
            {
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(new ConfirmMessageSettings
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Resources.UI_ERROR_TITLE,
                    MessageContent = Resources.MSG_FAIL_TO_READ_CONFIG_FILE,
                    MessageError = msgErrorXML
                });

                // The window goes back from the printer-selection page only when no error code is
                // shown. That is the case outside module loading, or when ErrorCodeXML is empty.
                if (SwitchPages.MWindow != null
                && SwitchPages.MWindow.ViewModel != null
                && SwitchPages.MWindow.ViewModel.PageArea == PageArea.PageSelectPrinter
                && string.IsNullOrEmpty(msgErrorXML))
                {
                    SwitchPages.MWindow.ViewModel.BackPage();
                }
            });
        }

        /// <summary>
        /// Downloads the progress.
        /// </summary>
        /// <param name="serverurl">The serverurl.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        private async Task<Dictionary<Task<string>, bool>> DownloadProgressAsync(string serverurl, string filename, CancellationToken cancellationToken)
        {
            Dictionary<Task<string>, bool> dicDownloadStatus = new Dictionary<Task<string>, bool>();
            bool downloadSuccess = true;
            bool? retryResult = false;
            Task<string> downloadTask = null;

            do
            {
                // Both flags are reset on every pass. This way a retry that succeeds is not left
                // marked as failed, and an earlier retry answer cannot cause another pass.
                downloadSuccess = true;
                retryResult = false;
                // The task object is kept after it completes. GetFileSetting awaits it again to
                // read the path, which just returns the stored result.
                downloadTask = DownloadHelper.DownLoadFileAsync(serverurl, filename, cancellationToken);
                await downloadTask.ConfigureAwait(false);

                // Any wait cursor is cleared on the UI thread before an error dialog may appear.
                this.OverrideCursorWhenDownload();

                // Reads DownloadHelper.ErrorCode and, for a recognised error, clears
                // downloadSuccess and may ask the user whether to retry.
                this.DownloadProgressError(ref downloadSuccess, ref retryResult);
            }
            while (retryResult.HasValue && retryResult.Value);

            // Only the last attempt's task and outcome are reported.
            dicDownloadStatus.Add(downloadTask, downloadSuccess);
            return dicDownloadStatus;
        }

        /// <summary>
        /// Overrides the cursor after a download.
        /// </summary>
        private void OverrideCursorWhenDownload()
        {
            Utilities.RunInUiThreadSync(() =>
            {
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }
            });
        }

        /// <summary>
        /// Downloads the progress error.
        /// </summary>
        /// <param name="downloadSuccess">if set to <c>true</c> [download success].</param>
        /// <param name="retryResult">The retry result.</param>
        private void DownloadProgressError(ref bool downloadSuccess, ref bool? retryResult)
        {
            // Any code not listed, including a successful download, leaves downloadSuccess true
            // and retryResult false, so the loop ends. The default label being listed first makes
            // no difference to which case is chosen.
            switch (DownloadHelper.ErrorCode)
            {
                default:
                    break;
                // A missing file ends the loop without a retry option.
                case DownloadErrorCode.FileSettingNotFound:

                    this.FileSettingNotFound();
                    downloadSuccess = false;
                    break;

                // Connection failures and server errors share the retry dialog. The loop repeats
                // only if that dialog returns true; false or null stops it.
                case DownloadErrorCode.ConnectFailure:
                case DownloadErrorCode.InternalServerError:

                    retryResult = this.ConnectFailure(retryResult);
                    downloadSuccess = false;
                    break;

                // Unknown errors are shown once, with no retry.
                case DownloadErrorCode.UnknownError:

                    this.UnknownError();
                    downloadSuccess = false;
                    break;
            }
        }

        /// <summary>
        /// Connects the failure.
        /// </summary>
        /// <param name="retryResult">The retry result.</param>
        /// <returns></returns>
        private bool? ConnectFailure(bool? retryResult)
        {
            Logger.WriteDebugging("START");
            Logger.WriteDebugging(DownloadHelper.StatusCode);

            // Outside module loading, the code is cleared on the shared helper, so the dialog
            // shows no error code. During module loading, the code is logged and sent as an
            // analytics event.
            if (!this.isLoadModuleList)
            {
                DownloadHelper.StatusCode = string.Empty;
            }
            else
            {
                Logger.WriteInfo("Value : {0}", DownloadHelper.StatusCode);
                Logger.WriteGASendEvent("ExceptionError", DownloadHelper.StatusCode, DownloadHelper.StatusCode, GAConstants.GANUMBER);
            }

            Utilities.RunInUiThreadSync(() =>
            {
                // retryResult is assigned inside the lambda and returned below, so this relies on
                // the UI-thread helper running the lambda before it returns.
                retryResult = ConfirmMessageUtils.ShowConfirmMessageOverPopup(new ConfirmMessageSettings
                {
                    MessageType = MessageType.RetryCancel,
                    MessageHeader = Resources.UI_RETRY_TITLE,
                    MessageContent = Resources.MSG_FAILED_TO_ACCESSS_NETWORK,
                    MessageError = DownloadHelper.StatusCode
                });
            });

            Logger.WriteDebugging("END");
            return retryResult;
        }

        /// <summary>
        /// Unknowns the error.
        /// </summary>
        private void UnknownError()
        {
            Logger.WriteDebugging("START");
            Logger.WriteDebugging(DownloadHelper.StatusCode);

            // Uses the same clear-or-report rule for the status code as ConnectFailure.
            if (!this.isLoadModuleList)
            {
                DownloadHelper.StatusCode = string.Empty;
            }
            else
            {
                Logger.WriteInfo("Value : {0}", DownloadHelper.StatusCode);
                Logger.WriteGASendEvent("ExceptionError", DownloadHelper.StatusCode, DownloadHelper.StatusCode, GAConstants.GANUMBER);
            }

            Utilities.RunInUiThreadSync(() =>
            {
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(new ConfirmMessageSettings
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Resources.UI_ERROR_TITLE,
                    MessageContent = Resources.MSG_UNKNOWN_ERROR,
                    MessageError = DownloadHelper.StatusCode
                });
            });

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Files the setting not found.
        /// </summary>
        private void FileSettingNotFound()
        {
            Logger.WriteDebugging("START");
            Logger.WriteDebugging(DownloadHelper.StatusCode);

            // Uses the same clear-or-report rule for the status code as ConnectFailure.
            if (!this.isLoadModuleList)
            {
                DownloadHelper.StatusCode = string.Empty;
            }
            else
            {
                Logger.WriteInfo("Value : {0}", DownloadHelper.StatusCode);
                Logger.WriteGASendEvent("ExceptionError", DownloadHelper.StatusCode, DownloadHelper.StatusCode, GAConstants.GANUMBER);
            }

            Utilities.RunInUiThreadSync(() =>
            {
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(new ConfirmMessageSettings
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Resources.UI_ERROR_TITLE,
                    MessageContent = Resources.MSG_FAIL_TO_READ_CONFIG_FILE,
                    MessageError = DownloadHelper.StatusCode
                });
            });

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Gets the file setting.
        /// </summary>
        /// <param name="downloadTask">The download task.</param>
        /// <param name="downloadSuccess">if set to <c>true</c> [download success].</param>
        /// <returns></returns>
        private async Task<string> GetFileSetting(Task<string> downloadTask, bool downloadSuccess)
        {
            // On success the task has already completed, so this await only takes the downloaded
            // file path out of it.
            if (downloadSuccess && downloadTask != null)
            {
                Logger.WriteDebugging("END");
                return await downloadTask.ConfigureAwait(false);
            }
            else
            {
                // On failure, the window steps back when no printer is selected yet and
                // DownloadHelper.ErrorCode holds a non-default code. This requires a window to be
                // present.
                if (SwitchPages.MWindow != null && !SwitchPages.MWindow.ViewModel.IsSelectedPrinter && DownloadHelper.ErrorCode != default(DownloadErrorCode))
                {
                    Utilities.RunInUiThreadSync(() =>
                    {
                        SwitchPages.MWindow.ViewModel.BackPage();
                    });
                }

                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return null;
            }
        }

        /// <summary>
        /// Handles the syntax error.
        /// </summary>
        private void HandleSyntaxError()
        {
            Logger.WriteDebugging("START");
            // Shown when a downloaded file parses to null. During module loading, the dialog
            // carries Utilities.ErrorCodeXML; otherwise it carries an empty error.
            string msgErrorXML = string.Empty;
            if (this.isLoadModuleList)
            {
                msgErrorXML = Utilities.ErrorCodeXML;
                Logger.WriteDebugging("Value : {0}", Utilities.ErrorCodeXML);
            }

            Utilities.RunInUiThreadSync(() =>
            {
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(new ConfirmMessageSettings
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Resources.UI_ERROR_TITLE,
                    MessageContent = Resources.MSG_FAIL_TO_READ_CONFIG_FILE,
                    MessageError = msgErrorXML
                });

                // The window steps back unless a printer is already selected.
                if (!SwitchPages.MWindow.ViewModel.IsSelectedPrinter)
                {
                    SwitchPages.MWindow.ViewModel.BackPage();
                }
            });

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Gets the version asynchronous.
        /// </summary>
        /// <param name="filePathServerIF">The file path server if.</param>
        /// <returns></returns>
        private async Task<Version> GetVersionAsync(string filePathServerIF)
        {
            Logger.WriteDebugging("START");
            // This placeholder value is always replaced by the parser's result, which may be null.
            Version version = new Version();

            await Task.Run(() =>
            {
                version = this.parseData.CheckServerIF(filePathServerIF);
            }).ConfigureAwait(false);

            // The fixed-name file is deleted whatever the parse result, so a stale copy is never
            // read later.
            Utilities.DeleteFile(filePathServerIF);

            // Null means the file could not be parsed: the parse-error dialog is shown and the
            // caller receives null.
            if (version == null)
            {
                this.HandleSyntaxError();
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return null;
            }

            Logger.WriteDebugging("version : {0}.{1}", version.Major, version.Minor);
            Logger.WriteDebugging("END");
            return version;
        }

        /// <summary>
        /// Gets the device model configuration list asynchronous.
        /// </summary>
        /// <param name="filePathTargetList">The file path target list.</param>
        /// <returns></returns>
        private async Task<Collection<DeviceModelConfig>> GetDeviceModelConfigListAsync(string filePathTargetList)
        {
            Collection<DeviceModelConfig> deviceModelConfigList = new Collection<DeviceModelConfig>();

            // The parse runs on the thread pool. The list is returned as the parser produced it,
            // with no null check.
            await Task.Run(() =>
            {
                deviceModelConfigList = this.parseData.LoadTargetList(filePathTargetList);
            }).ConfigureAwait(false);

            // The downloaded file is deleted after parsing.
            Utilities.DeleteFile(filePathTargetList);
            return deviceModelConfigList;
        }

        /// <summary>
        /// Gets the device model information.
        /// </summary>
        /// <param name="deviceModelConfigList">The device model configuration list.</param>
        /// <param name="isFilter">if set to <c>true</c> [is filter].</param>
        /// <returns></returns>
        private Collection<DeviceModelInfo> GetDeviceModelInfos(Collection<DeviceModelConfig> deviceModelConfigList, bool isFilter)
        {
            Collection<DeviceModelInfo> infolist = new Collection<DeviceModelInfo>();
            // A null config list is treated as a parse failure and reported with the parse-error
            // dialog.
            if (deviceModelConfigList == null)
            {
                this.HandleSyntaxError();
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return null;
            }

            // The passed-in list is filled in place and returned as well.
            infolist = this.CreateDeviceModelInfo(infolist, isFilter, deviceModelConfigList);
            Logger.WriteDebugging("infolist : {0}", infolist.Count);
            Logger.WriteDebugging("END");
            return infolist;
        }

        /// <summary>
        /// Creates the device model information.
        /// </summary>
        /// <param name="infolist">The infolist.</param>
        /// <param name="isFilter">if set to <c>true</c> [is filter].</param>
        /// <param name="deviceModelConfigList">The device model configuration list.</param>
        /// <returns></returns>
        private Collection<DeviceModelInfo> CreateDeviceModelInfo(Collection<DeviceModelInfo> infolist, bool isFilter, Collection<DeviceModelConfig> deviceModelConfigList)
        {
            Collection<DeviceModelConfig> modelList = new Collection<DeviceModelConfig>();
            // When filtering is on, only the configs that DestinationFilter keeps are converted.
            // When it is off, all configs are converted.
            if (isFilter)
            {
                modelList = this.modelFilter.DestinationFilter(deviceModelConfigList);
            }
            else
            {
                modelList = deviceModelConfigList;
            }

            foreach (var item in modelList)
            {
                // Only the Modelinfo part of each config reaches the result.
                infolist.Add(item.Modelinfo);
            }

            return infolist;
        }

        /// <summary>
        /// Gets the device model configs for search filter asynchronous.
        /// </summary>
        /// <param name="filePathTargetList">The file path target list.</param>
        /// <returns></returns>
        private async Task<Collection<DeviceModelConfig>> GetDeviceModelConfigsForSearchFilterAsync(string filePathTargetList)
        {
            Collection<DeviceModelConfig> deviceModelConfigList = new Collection<DeviceModelConfig>();

            await Task.Run(() =>
            {
                deviceModelConfigList = this.parseData.LoadTargetList(filePathTargetList);
            }).ConfigureAwait(false);

            // The downloaded file is deleted before the null check, so it is gone on both paths.
            Utilities.DeleteFile(filePathTargetList);

            if (deviceModelConfigList == null)
            {
                this.HandleSyntaxError();
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return null;
            }

            Logger.WriteDebugging("devicemodelconfiglist : {0}", deviceModelConfigList.Count);
            Logger.WriteDebugging("END");
            return deviceModelConfigList;
        }

        /// <summary>
        /// Gets the module configuration list.
        /// </summary>
        /// <param name="modelList">The model list.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        private async Task<Collection<ModuleConfig>> GetModuleConfigList(Collection<DeviceModelInfo> modelList, CancellationToken cancellationToken)
        {
            // Integer division, and the caller ensures Count is above zero. For example, with a
            // maximum of 100 and 3 models, each loaded model adds 33, reaching 99. The explicit
            // set below then completes the progress. Duplicate entries count here but add nothing.
            int percentIncrease = Constants.PROGRESS_MAX / modelList.Count;
            var moduleconfigList = await this.GetListModuleConfigAsync(modelList, percentIncrease, cancellationToken).ConfigureAwait(false);
            // If any model fails, the whole load returns null. On this path progress is not raised
            // to its maximum.
            if (moduleconfigList == null)
            {
                return null;
            }

            // Progress is set to its maximum here, which covers the remainder left by the integer
            // division.
            ConfigurateModuleFactory.Create().Progress = Constants.PROGRESS_MAX;
            Logger.WriteDebugging("END");
            return moduleconfigList;
        }

        /// <summary>
        /// Gets the list module configuration asynchronous.
        /// </summary>
        /// <param name="modelList">The model list.</param>
        /// <param name="percentIncrease">The percent increase.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        private async Task<Collection<ModuleConfig>> GetListModuleConfigAsync(Collection<DeviceModelInfo> modelList, int percentIncrease, CancellationToken cancellationToken)
        {
            Collection<ModuleConfig> moduleconfigList = new Collection<ModuleConfig>();
            Collection<DeviceModelInfo> loadedModels = new Collection<DeviceModelInfo>();
            foreach (var item in modelList)
            {
                // This skips a model object that is already loaded, such as two printers that
                // GetModelList matched to the same entry.
                if (loadedModels.Contains(item))
                {
                    continue;
                }

                var moduleConfigs = await this.GetModuleConfigAsync(item, cancellationToken).ConfigureAwait(false);
                if (moduleConfigs == null)
                {
                    // A failure discards the modules collected from earlier models.
                    return null;
                }

                // Progress rises only after a model's modules have been parsed successfully.
                ConfigurateModuleFactory.Create().Progress += percentIncrease;
                this.AddModuleConfig(moduleconfigList, moduleConfigs, item);
                // Recording the model after loading is what lets later duplicates be skipped.
                loadedModels.Add(item);
            }

            return moduleconfigList;
        }

        /// <summary>
        /// Gets the file path download.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        private async Task<string> GetFilePathDownloadAsync(DeviceModelInfo item, CancellationToken cancellationToken)
        {
            // The module list URL comes from the model's ModulePath with its backslashes turned
            // into URL slashes. For example, "A\\B" gives
            // "<server>/easysetup/Products/A/B/ModuleList.xml".
            string moduleDownloadLink = Settings.Default.ContentServerURL.Trim() + "/easysetup/Products/" + item.ModulePath.Replace("\\", "/") + "/ModuleList.xml";
            // Every model uses the same local file name. This works because models are loaded one
            // after another, and each file is parsed and deleted before the next download.
            string filePathModuleList = Utilities.GetAppDataFolder("ModuleList.xml");

            // Null means the download failed; the error dialogs have already run inside
            // DownloadSettingFile.
            if (await this.DownloadSettingFile(moduleDownloadLink, filePathModuleList, cancellationToken).ConfigureAwait(false) == null)
            {
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return null;
            }

            return filePathModuleList;
        }

        /// <summary>
        /// Gets the module configuration asynchronous.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        private async Task<Collection<ModuleConfig>> GetModuleConfigAsync(DeviceModelInfo item, CancellationToken cancellationToken)
        {
            string filePathModuleList = await this.GetFilePathDownloadAsync(item, cancellationToken).ConfigureAwait(false);
            if (filePathModuleList == null)
            {
                return null;
            }

            Collection<ModuleConfig> moduleConfig = new Collection<ModuleConfig>();
            // The parser is asynchronous itself. Its await runs inside the thread-pool task, and
            // the outer await finishes only after the parse completes.
            await Task.Run(async () =>
            {
                moduleConfig = await this.parseData.LoadModuleDataList(item, filePathModuleList, cancellationToken).ConfigureAwait(false);
            }).ConfigureAwait(false);

            // The module list file is deleted before the null check, so it never survives a failed
            // parse.
            Utilities.DeleteFile(filePathModuleList);

            // A null parse shows the parse-error dialog. The null is still returned, which makes
            // GetListModuleConfigAsync abort the whole load.
            if (moduleConfig == null)
            {
                this.HandleSyntaxError();
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
            }

            return moduleConfig;
        }

        /// <summary>
        /// Adds the module configuration.
        /// </summary>
        /// <param name="moduleconfigList">The moduleconfig list.</param>
        /// <param name="moduleConfigs">The module configs.</param>
        /// <param name="item">The item.</param>
        private void AddModuleConfig(Collection<ModuleConfig> moduleconfigList, Collection<ModuleConfig> moduleConfigs, DeviceModelInfo item)
        {
            foreach (var module in moduleConfigs)
            {
                // Modules that are null, or that belong to a model whose name is null, are skipped
                // and not added to the result.
                if (item.Model != null && module != null)
                {
                    // Each parsed module is changed in place. It is stamped with its printer name
                    // and destination, starts checked only if it is recommended, and gets its
                    // driver type set before it is added.
                    module.PrinterName = item.Model;
                    module.IsChecked = module.IsRecommanded;
                    module.SetTypeDriverNameForModule();
                    module.Destination = item.Destination;
                    moduleconfigList.Add(module);
                }
            }
        }
    }
}
