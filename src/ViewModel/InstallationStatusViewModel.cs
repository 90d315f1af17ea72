/*
 * Runs the installation progress page. The constructor copies the selected modules into ListModule
 * and creates an InstallManager over that collection. DownloadAndInstallAsync, or the retry
 * command, awaits the manager. It then calls SetStateInstall, which picks an end state from the
 * modules' InstallStatus values, and NextPage, which moves the wizard forward. Cancel is
 * coordinated through the static AutoEventCancel and the isSetCancel flag, so the final state is
 * not applied while the cancel confirmation is still being handled. Every result is pushed to the
 * view through bound properties that raise OnPropertyChanged.
 */
using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Install.Model;
using Install.Model.ModuleManager;
using Install.Properties;
using Install.View;
using Install.ViewModel.Command;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Install.ViewModel
{
    public class InstallationStatusViewModel : PropertyChangedBase, IDisposable
    {
        #region Member
        private InstallManager installManager;
        private ObservableCollection<ModuleConfig> lstModule = new ObservableCollection<ModuleConfig>();
        /// <summary>
        /// Written only by ShowButtonRetryForSpecialDriver and read right after it by
        /// ShowMessageNotInstalledS to decide whether Retry is shown.
        /// </summary>
        private bool isVisibleButtonRetryForSpecial;
        /// <summary>
        /// False only while ClickButtonCancelProgress is running. SetStateInstall waits on
        /// AutoEventCancel when it sees false, and InitInstall puts it back to true before each
        /// retry.
        /// </summary>
        private bool isSetCancel = true;
        /// <summary>
        /// Static, so every instance shares one event. It starts unsignaled, and because it is
        /// auto-reset, each Set releases a single WaitOne.
        /// </summary>
        private static readonly AutoResetEvent AutoEventCancel = new AutoResetEvent(false);
        #endregion


        #region Constructor
        public InstallationStatusViewModel(Collection<ModuleConfig> lstModule)
        {
            Logger.WriteDebugging("START");

            // A null list returns before the manager, the commands, the description and the log
            // folder are set up, so ListModule stays empty.
            if (lstModule == null)
            {
                return;
            }

            foreach (ModuleConfig subItem in lstModule)
            {
                this.ListModule.Add(subItem);
            }

            // The manager receives ListModule itself. The IsNeed… checks below later read
            // InstallStatus from the items in this same collection.
            this.installManager = new InstallManager(this.ListModule);

            this.FinalInstallDescription = Resources.UI_INSTALL_PROGRESS_TITLE;
            this.DefineCommand();
            this.CreateLogInstallFolder();
            Logger.WriteDebugging("END");
        }


        /// <summary>
        /// Static and replaced by every CreateLogInstallFolder call, so it points at the folder
        /// made by the latest construction or retry.
        /// </summary>
        public static string PathLogFile { get; set; }

        /// <summary>
        /// Filled by IsNeedShowMessageException with the first non-empty HresultException and shown
        /// as the error detail by ShowMessageException.
        /// </summary>
        public string MsgException { get; set; }


        #endregion


        #region Properties
        private Visibility isVisibleError = Visibility.Collapsed;
        public Visibility IsVisibleError
        {
            get
            {
                return this.isVisibleError;
            }

            set
            {
                this.isVisibleError = value;
                this.OnPropertyChanged("IsVisibleError");
            }
        }

        private bool isCancelBtnEnable = true;
        public bool IsCancelBtnEnable
        {
            get
            {
                return this.isCancelBtnEnable;
            }

            set
            {
                this.isCancelBtnEnable = value;
                this.OnPropertyChanged("IsCancelBtnEnable");
            }
        }

        private bool isRetryBtnEnable = true;
        public bool IsRetryBtnEnable
        {
            get
            {
                return this.isRetryBtnEnable;
            }

            set
            {
                this.isRetryBtnEnable = value;
                this.OnPropertyChanged("IsRetryBtnEnable");
            }
        }

        private bool isLogBtnEnable = false;
        public bool IsLogBtnEnable
        {
            get
            {
                return this.isLogBtnEnable;
            }

            set
            {
                if (value != this.isLogBtnEnable)
                {
                    this.isLogBtnEnable = value;
                    this.OnPropertyChanged("IsLogBtnEnable");
                }
            }
        }



        /// <summary>
        /// Called by CancelProgress only when Retry is visible and a handler has been assigned.
        /// </summary>
        public Action FocusAction { get; set; }

        private Visibility isRetryBtnVisible = Visibility.Collapsed;
        public Visibility IsRetryBtnVisible
        {
            get
            {
                return this.isRetryBtnVisible;
            }

            set
            {
                if (value != this.isRetryBtnVisible)
                {
                    this.isRetryBtnVisible = value;
                    this.OnPropertyChanged("IsRetryBtnVisible");
                }
            }
        }

        private Visibility isCancelbtnVisible;
        public Visibility IsCancelbtnVisible
        {
            get
            {
                return this.isCancelbtnVisible;
            }

            set
            {
                this.isCancelbtnVisible = value;
                this.OnPropertyChanged("IsCancelbtnVisible");
            }
        }


        public ObservableCollection<ModuleConfig> ListModule
        {
            get
            {
                return this.lstModule;
            }

            set
            {
                this.lstModule = value;
                this.OnPropertyChanged("ListModule");
            }
        }

        public ICommand RetryCommand
        {
            get;
            set;
        }

        public ICommand OpenlogCommand
        {
            get;
            set;
        }

        private string iconSource;
        public string IconSource
        {
            get
            {
                return this.iconSource;
            }

            set
            {
                if (value != this.iconSource)
                {
                    this.iconSource = value;
                    this.OnPropertyChanged("IconSource");
                }
            }
        }

        private string finalInstallDescription;
        public string FinalInstallDescription
        {
            get
            {
                return this.finalInstallDescription;
            }

            set
            {
                if (value != this.finalInstallDescription)
                {
                    this.finalInstallDescription = value;
                    this.OnPropertyChanged("FinalInstallDescription");
                }
            }
        }
        #endregion

        /// <summary>
        /// Merges the ModuleConfigList of every listener into one new collection of checked
        /// modules, in listener order. Null or empty input gives an empty collection, and listeners
        /// whose list is null or empty are skipped.
        /// </summary>
        public static ObservableCollection<ModuleConfig> PrepareListModuleConfig(
       Collection<ModuleDriverSWListener> lstModule)
        {
            Logger.WriteDebugging("START");

            var moduleconfigList = new ObservableCollection<ModuleConfig>();

            if (lstModule == null || lstModule.Count == 0)
            {
                return moduleconfigList;
            }

            foreach (var item in lstModule)
            {
                if (item.ModuleConfigList != null && item.ModuleConfigList.Count > 0)
                {
                    moduleconfigList =
                        AddModuleConfig(item.ModuleConfigList, moduleconfigList);
                }
            }

            Logger.WriteDebugging("moduleconfigList : {0}", moduleconfigList.Count);
            Logger.WriteDebugging("END");
            return moduleconfigList;
        }

        /// <summary>
        /// Adds each checked module from the input to the output and returns the same output
        /// instance. A module is skipped when an entry already in the output has the same name,
        /// ignoring case, and that entry's Type is "Software". For example, an existing
        /// "Foo"/Software blocks an incoming "foo", but an existing "Foo" of another Type does not.
        /// </summary>
        private static ObservableCollection<ModuleConfig> AddModuleConfig(
            Collection<ModuleConfig> moduleConfigListIn,
            ObservableCollection<ModuleConfig> moduleConfigListOut)
        {
            foreach (var module in moduleConfigListIn)
            {
                // The recommended marker is removed and the name trimmed on the caller's object,
                // and this happens before the IsChecked test, so unchecked modules are renamed
                // too.
                if (module.ModuleName.Contains(Resources.POPUP_ADD_SWLIST_RECOMMANDED))
                {
                    module.ModuleName = module.ModuleName.Replace(Resources.POPUP_ADD_SWLIST_RECOMMANDED, string.Empty);
                    module.ModuleName = module.ModuleName.Trim();
                }

                if (module.IsChecked)
                {
                    if (!moduleConfigListOut.Any(
                                        a => string.Equals(a.ModuleName, module.ModuleName, StringComparison.OrdinalIgnoreCase)
                                        && string.Equals(a.Type, "Software", StringComparison.OrdinalIgnoreCase)))
                    {
                        moduleConfigListOut.Add(module);
                    }
                }
            }

            return moduleConfigListOut;
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            set
            {
                if (value != this.errorMessage)
                {
                    this.errorMessage = value;
                    this.OnPropertyChanged("ErrorMessage");
                }
            }
        }

        public ICommand CancelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Runs on the thread that executes CancelCommand. Clearing isSetCancel first makes an
        /// install that finishes during the confirmation wait in SetStateInstall instead of showing
        /// its final state early.
        /// </summary>
        public void ClickButtonCancelProgress()
        {
            Logger.WriteDebugging("START");

            this.IsCancelBtnEnable = false;
            // Drops any signal left over from an earlier click so SetStateInstall can only be
            // released by this click's Set.
            AutoEventCancel.Reset();
            this.isSetCancel = false;
            this.ShowMessageConfirm();
            this.CancelProgress();
            // isSetCancel is true again before the signal, so SetStateInstall either skips the wait
            // or takes this signal; a signal left unused is cleared at the next click.
            this.isSetCancel = true;
            AutoEventCancel.Set();

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Because of ConfigureAwait(false), SetStateInstall and NextPage may run off the UI
        /// thread, which is why both marshal their UI work through Dispatcher.Invoke or
        /// RunInUiThreadSync.
        /// </summary>
        public async Task DownloadAndInstallAsync()
        {
            Logger.WriteDebugging("START");

            await this.installManager.DownloadAndInstallAsync()
                                .ConfigureAwait(continueOnCapturedContext: false);
            this.SetStateInstall();
            this.NextPage();

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// The current directory is moved to the application base first, because Windows will not
        /// delete a folder that is a process's current directory. Path.GetTempPath ends with a
        /// separator, so plain concatenation yields a subfolder of the temp path.
        /// </summary>
        public void DeleteDirInstall()
        {
            Logger.WriteDebugging("START");
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Utilities.DeleteFolder(Path.GetTempPath() + SwitchPages.GuidFolder.ToString());
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Does nothing unless some module has RestartRequired. A dialog result of exactly false
        /// restarts the machine at once, while true or null leaves it running.
        /// </summary>
        public void ConfirmRestart()
        {
            Logger.WriteDebugging("START");

            if (this.IsNeedRestart())
            {
                Utilities.RunInUiThreadSync(delegate
                {
                    bool? result = ConfirmMessageUtils.ShowConfirmMessage(new ConfirmMessageSettings()
                    {
                        MessageType = MessageType.ConfirmRestart,
                        MessageHeader = Resources.UI_COMPLETE_SUCCESS_TITLE,
                        MessageContent = Resources.UI_COMPLETE_SUCCESS_DESC + "\n\n" + Resources.UI_COMPLETE_REBOOT_DESC,
                    }, false);

                    if (result == false)
                    {
                        this.RestartPC();
                    }
                    
                    Logger.WriteDebugging("END");

                });
            }
        }

        #region method
        public void Dispose()
        {
            this.Dispose(dispose: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed InstallManager is released; the false path, reached from a finalizer in
        /// the standard pattern, does nothing.
        /// </summary>
        protected virtual void Dispose(bool dispose)
        {
            if (dispose)
            {
                this.installManager.Dispose();
            }
        }

        /// <summary>
        /// All three commands can always execute. Retry awaits RetryInstall inside the command
        /// lambda, while Cancel and Open log run synchronously.
        /// </summary>
        private void DefineCommand()
        {

            this.RetryCommand = new RelayCommand<string>(
            s => true,
            async s =>
            {
                await this.RetryInstall()
                                .ConfigureAwait(continueOnCapturedContext: false);
            });

            this.CancelCommand = new RelayCommand<string>(
            s => true,
            s =>
            {
                this.ClickButtonCancelProgress();
            });

            this.OpenlogCommand = new RelayCommand<string>(
            s => true, s =>
            {
                this.ClickButtonOpenLog();
            });
        }

        /// <summary>
        /// Runs shutdown with a restart flag and zero delay. Failures to start it, from the four
        /// listed exception types, are logged and not rethrown, and any other exception type
        /// propagates.
        /// </summary>
        private void RestartPC()
        {
            try
            {
                Logger.WriteDebugging("START");
                Process.Start("shutdown", "/r /t 0");
                
            }
            catch (Exception ex) when
                         (ex is InvalidOperationException ||
                            ex is ObjectDisposedException)
            {
                Logger.WriteError(ex);
            }
            catch (Exception ex) when
                         (ex is System.IO.FileNotFoundException ||
                            ex is System.ComponentModel.Win32Exception)
            {
                Logger.WriteError(ex);
            }
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Blocks while a cancel confirmation is in progress, then clears the busy cursor on the UI
        /// thread when an Application exists. It then applies one outcome in priority order:
        /// NotInstalledS, then NotInstalled, which is shown as a cancel, then InstallFail. For
        /// example, modules with NotInstalled and NotInstalledS show the NotInstalledS message.
        /// </summary>
        private void SetStateInstall()
        {
            Logger.WriteDebugging("START");
            
            if (this.isSetCancel == false)
            {
                AutoEventCancel.WaitOne();
            }

            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Mouse.OverrideCursor = null;
                });
            }

            this.IsCancelbtnVisible = Visibility.Collapsed;
            if (this.IsNeedShowMessageNotInstalledS())
            {
                this.ShowMessageNotInstalledS();
            }

            else if (this.IsNeedShowMessageCancel())
            {
                this.ShowMessageCancel();
            }
            else
            {
                this.InstallFail();
            }

            Logger.WriteDebugging("END");
        }

        private string errorMessage;

        /// <summary>
        /// Reached when no module is NotInstalledS or NotInstalled. Download or install errors show
        /// the exception text if any module has one, otherwise the exit-code error, and both return
        /// with Retry visible. An InstalledError warning, or no issue at all, hides Retry and
        /// Cancel and focuses Next. In the no-issue case ErrorMessage and IsVisibleError are left
        /// unchanged.
        /// </summary>
        private void InstallFail()
        {
            if (this.IsNeedShowMessageError())
            {
                if (this.IsNeedShowMessageException())
                {
                    this.ShowMessageException();
                    return;
                }
                else
                {
                    this.ShowMessageError();
                    return;
                }
 
            }
            else if (this.IsNeedShowMessageWarning())
            {
                this.ErrorMessage = Resources.MSG_INSTALL_FAILED_INSTALLED;
                this.IconSource = "pack://application:,,,/Install;component/Resource/InstallNG.png";
                this.IsVisibleError = Visibility.Visible;
            }

            this.IsRetryBtnVisible = Visibility.Collapsed;
            this.IsCancelbtnVisible = Visibility.Collapsed;

            Utilities.RunInUiThreadSync(delegate
            {
                SwitchPages.MWindow.btnNext.Focus();
            });
        }

        /// <summary>
        /// A cancelled install keeps Retry visible so the remaining modules can be installed again.
        /// </summary>
        private void ShowMessageCancel()
        {
            Utilities.RunInUiThreadSync(delegate
            {
                ConfirmMessageUtils.ShowConfirmMessageEx(new ConfirmMessageSettings()
                {
                    MessageType = MessageType.Cancel,
                    MessageHeader = Resources.UI_INSTALL_PROGRESS_CANCEL,
                    MessageContent = Resources.MSG_ISNTALL_CANCELED
                });
            });

            this.ErrorMessage = Resources.MSG_ISNTALL_CANCELED;
            this.IconSource = "pack://application:,,,/Install;component/Resource/InstallNG.png";
            this.IsRetryBtnVisible = Visibility.Visible;
            this.IsVisibleError = Visibility.Visible;
        }

        /// <summary>
        /// Retry is shown only when ShowButtonRetryForSpecialDriver found a re-installable module.
        /// The error code is "SETUP-A-" followed by Constants.NotInstalledSError001.
        /// </summary>
        private void ShowMessageNotInstalledS()
        {
            this.ShowButtonRetryForSpecialDriver();

            if (!this.isVisibleButtonRetryForSpecial)
            {
                this.IsRetryBtnVisible = Visibility.Collapsed;
            }
            else
            {
                this.IsRetryBtnVisible = Visibility.Visible;
            }

            this.IsCancelbtnVisible = Visibility.Collapsed;

            string msg = string.Format(CultureInfo.CurrentCulture, "SETUP-A-{0}", Constants.NotInstalledSError001);
            Utilities.RunInUiThreadSync(delegate
            {
                ConfirmMessageUtils.ShowConfirmMessageEx(new ConfirmMessageSettings()
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Resources.UI_ERROR_TITLE,
                    MessageContent = Resources.MSG_INSTALL_FAILED_SPECIAL,
                    MessageError = msg
                });
            });

            this.ErrorMessage = Resources.MSG_INSTALL_FAILED_SPECIAL;
            this.IconSource = "pack://application:,,,/Install;component/Resource/InstallWarning.png";
            this.IsVisibleError = Visibility.Visible;
        }

        private void ShowMessageError()
        {
            this.IsRetryBtnVisible = Visibility.Visible;
            this.IsCancelbtnVisible = Visibility.Collapsed;

            string msg = string.Empty;


            // Exit codes 0 and 3010 leave the error detail empty. Any other code is shown as
            // "SETUP " plus the code, so 1603 becomes "SETUP 1603".
            if (this.installManager.ExitCode != 0 && this.installManager.ExitCode != 3010)
            {
                msg = string.Format(CultureInfo.CurrentCulture, "SETUP {0}", this.installManager.ExitCode);
            }

            Utilities.RunInUiThreadSync(delegate
            {
                ConfirmMessageUtils.ShowConfirmMessageEx(new ConfirmMessageSettings()
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Resources.UI_ERROR_TITLE,
                    MessageContent = Resources.MSG_ISNTALL_FAILED,
                    MessageError = msg
                });
            });

            this.ErrorMessage = Resources.MSG_ISNTALL_FAILED;
            this.IconSource = "pack://application:,,,/Install;component/Resource/InstallWarning.png";
            this.IsVisibleError = Visibility.Visible;
        }

        /// <summary>
        /// True as soon as any module has DownloadError or InstallError; an empty list gives false.
        /// </summary>
        private bool IsNeedShowMessageError()
        {
            Logger.WriteDebugging("START");

            foreach (var item in this.ListModule)
            {
                if (item.InstallStatus == InstallStatus.DownloadError || item.InstallStatus == InstallStatus.InstallError)
                {
                    Logger.WriteDebugging("Module :{0} have error :{1}", item.ModuleName, item.InstallStatus);
                    return true;
                }
            }

            Logger.WriteDebugging("END");
            return false;
        }

        private void ShowMessageException()
        {
            this.IsRetryBtnVisible = Visibility.Visible;
            this.IsCancelbtnVisible = Visibility.Collapsed;
            Utilities.RunInUiThreadSync(delegate
            {
                ConfirmMessageUtils.ShowConfirmMessageEx(new ConfirmMessageSettings()
                {
                    MessageType = MessageType.Error,
                    MessageHeader = Resources.UI_ERROR_TITLE,
                    MessageContent = Resources.MSG_UNKNOWN_ERROR,
                    MessageError = this.MsgException
                });
            });

            this.ErrorMessage = Resources.MSG_ISNTALL_FAILED;
            this.IconSource = "pack://application:,,,/Install;component/Resource/InstallWarning.png";
            this.IsVisibleError = Visibility.Visible;
        }

        /// <summary>
        /// Besides answering, this stores the first non-empty HresultException, in list order, into
        /// MsgException as a side effect.
        /// </summary>
        private bool IsNeedShowMessageException()
        {

            Logger.WriteDebugging("START");

            foreach (var item in this.ListModule)
            {
                if ((!string.IsNullOrEmpty(item.HresultException)))
                {
                    Logger.WriteDebugging("Module :{0} have error :{1}", item.ModuleName, item.InstallStatus);
                    this.MsgException = item.HresultException;
                    return true;
                }
            }

            Logger.WriteDebugging("END");
            return false;
        }

        /// <summary>
        /// NotInstalled is the status this class treats as a cancelled install, both in
        /// SetStateInstall and in CollectGA.
        /// </summary>
        private bool IsNeedShowMessageCancel()
        {
            Logger.WriteDebugging("START");

            foreach (var item in this.ListModule)
            {
                if (item.InstallStatus == InstallStatus.NotInstalled)
                {
                    Logger.WriteDebugging("Module :{0} have error :{1}", item.ModuleName, item.InstallStatus);
                    return true;
                }
            }

            Logger.WriteDebugging("END");
            return false;
        }

        private bool IsNeedShowMessageNotInstalledS()
        {
            Logger.WriteDebugging("START");

            foreach (var item in this.ListModule)
            {
                if (item.InstallStatus == InstallStatus.NotInstalledS)
                {
                    Logger.WriteDebugging("Module :{0} have error :{1}", item.ModuleName, item.InstallStatus);
                    return true;
                }
            }

            Logger.WriteDebugging("END");
            return false;
        }

        private bool IsNeedShowMessageWarning()
        {
            Logger.WriteDebugging("START");

            foreach (var item in this.ListModule)
            {
                if (item.InstallStatus == InstallStatus.InstalledError)
                {
                    Logger.WriteDebugging("Module :{0} have error :{1}", item.ModuleName, item.InstallStatus);
                    return true;
                }
            }

            Logger.WriteDebugging("END");
            return false;
        }

        private bool IsNeedRestart()
        {
            Logger.WriteDebugging("START");

            foreach (var item in this.ListModule)
            {
                if (item.InstallStatus == InstallStatus.RestartRequired)
                {
                    Logger.WriteDebugging("Module restart required : {0}", item.ModuleName);
                    return true;
                }
            }

            Logger.WriteDebugging("END");
            return false;
        }

        /// <summary>
        /// Walks modules in list order. NotInstalledS sets the flag to false and continues, while
        /// the first re-installable status sets it to true and stops. So [NotInstalledS,
        /// InstallError] gives true and [NotInstalledS, only other statuses] gives false. If no
        /// module matches either case, the earlier value is kept.
        /// </summary>
        private void ShowButtonRetryForSpecialDriver()
        {
            Logger.WriteDebugging("START");

            foreach (var item in this.ListModule)
            {
                if (item.InstallStatus == InstallStatus.NotInstalledS)
                {
                    Logger.WriteDebugging("Module :{0} have error :{1}", item.ModuleName, item.InstallStatus);
                    this.isVisibleButtonRetryForSpecial = false;
                }
                else if (this.IsNeedReInstall(item.InstallStatus))
                {
                    this.isVisibleButtonRetryForSpecial = true;
                    break;
                }
            }

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// These four statuses are the ones this class considers worth a retry.
        /// </summary>
        private bool IsNeedReInstall(InstallStatus status)
        {
            if (status == InstallStatus.DownloadComplete ||
                    status == InstallStatus.InstallError ||
                    status == InstallStatus.DownloadError ||
                    status == InstallStatus.NotInstalled)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The order matters here. InitInstall steps the wizard back one page before the await, and
        /// NextPage steps it forward again afterwards, so a retry ends on the same page it started
        /// from. A new timestamped log folder is created for each retry.
        /// </summary>
        private async Task RetryInstall()
        {
            Logger.WriteDebugging("START");

            this.FinalInstallDescription = Resources.UI_INSTALL_PROGRESS_TITLE;

            this.CreateLogInstallFolder();

            this.InitInstall();

            await this.installManager.RetryInstallAsync().ConfigureAwait(continueOnCapturedContext: false);

            this.IsRetryBtnEnable = true;
            this.SetStateInstall();
            this.NextPage();

            Logger.WriteDebugging("END");
        }

        private void InitInstall()
        {
            this.IsRetryBtnEnable = false;

            // Undoes the increments made by NextPage so the progress page is shown again during
            // the retry.
            SwitchPages.MWindow.ViewModel.SelectedIndex -= 1;
            SwitchPages.MWindow.ViewModel.PageArea -= 1;
            SwitchPages.MWindow.ViewModel.IsButtonNextEnable = false;

            this.IsLogBtnEnable = false;
            this.IsRetryBtnVisible = Visibility.Collapsed;
            this.IsCancelbtnVisible = Visibility.Visible;
            this.IsVisibleError = Visibility.Collapsed;
            // Makes sure SetStateInstall does not wait on a cancel left over from the previous
            // run.
            this.isSetCancel = true;
        }

        /// <summary>
        /// Everything runs in one synchronous UI-thread call. It enables Next, advances
        /// SelectedIndex and PageArea by one, enables the log button and logs the "INSTALL_FINISH"
        /// view.
        /// </summary>
        private void NextPage()
        {
            Logger.WriteDebugging("START");

            Utilities.RunInUiThreadSync(delegate
            {
                SwitchPages.MWindow.ViewModel.IsButtonNextEnable = true;
                SwitchPages.MWindow.ViewModel.SelectedIndex += 1;
                SwitchPages.MWindow.ViewModel.PageArea += 1;
                this.IsLogBtnEnable = true;
                SwitchPages.MWindow.btnNext.Focus();
                this.FinalInstallDescription = Resources.UI_INSTALL_CONTENT_TITLE_FINISHED;
                Logger.WriteGASendView("INSTALL_FINISH");
                Logger.WriteDebugging("END");
            });
        }

        private void CreateLogInstallFolder()
        {
            try
            {
                // The last segment is a 14-digit local timestamp down to the second. Two calls
                // within the same second yield the same folder, and the existence check then skips
                // creation.
                PathLogFile = Path.Combine(
                      Environment.GetFolderPath(
                          Environment.SpecialFolder.LocalApplicationData),
                          "DRAVONOR\\Easy Setup",
                          DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));

                if (!Directory.Exists(InstallationStatusViewModel.PathLogFile))
                {
                    Directory.CreateDirectory(InstallationStatusViewModel.PathLogFile);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
            }
        }

        private void ShowMessageConfirm()
        {
            // WaitClose is set on the confirmation. Only a result of true cancels the manager and
            // hides Cancel; false or null lets the install continue.
            bool? result = ConfirmMessageUtils.ShowConfirmMessageEx(new ConfirmMessageSettings()
            {
                MessageType = MessageType.WarningCancel,
                MessageHeader = Resources.UI_CONFIRM_TITLE,
                MessageContent = Resources.MSG_CONFIRM_TO_CANCEL_INSTALL,
                WaitClose = true
            });

            if (result == true)
            {
                this.installManager.CancelAsync();
                this.IsCancelbtnVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The busy cursor is cleared when Retry is already visible and a focus handler exists,
        /// which also runs the handler, or when Next is already enabled. Cancel is re-enabled in
        /// every case.
        /// </summary>
        private void CancelProgress()
        {
            if (this.IsRetryBtnVisible == Visibility.Visible &&
                    this.FocusAction != null)
            {
                Mouse.OverrideCursor = null;
                this.FocusAction();
            }

            if (SwitchPages.MWindow.ViewModel.IsButtonNextEnable == true)
            {
                Mouse.OverrideCursor = null;
            }

            this.IsCancelBtnEnable = true;
        }

        private void ClickButtonOpenLog()
        {
            try
            {
                // The outcome event is sent before the log is opened, so it is sent even when
                // User.log does not exist.
                this.CollectGA();

                // This opens the fixed User.log, not the timestamped folder held in PathLogFile.
                string pathLogFile = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                "DRAVONOR\\Easy Setup",
                                "User.log");

                if (File.Exists(pathLogFile))
                {
                    // UseShellExecute opens the file with the application registered for its type.
                    Process.Start(new ProcessStartInfo(pathLogFile) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
            }
        }

        /// <summary>
        /// Sends one "LogInfo" event summarizing the result. "Canceled" is sent when some module is
        /// NotInstalled and none has DownloadError, InstallError or InstalledError. "Has Failed" is
        /// sent when any of those three exists, and "All Succeed" otherwise. A list whose only
        /// problem is NotInstalledS therefore reports "All Succeed".
        /// </summary>
        private void CollectGA()
        {
            if (this.IsNeedShowMessageCancel() &&
                    !this.IsNeedShowMessageError() &&
                    !this.IsNeedShowMessageWarning())
            {
                Logger.WriteGASendEvent("LogInfo", "Canceled", "-", GAConstants.GANUMBER);
                return;
            }
            else if (this.IsNeedShowMessageError() ||
                this.IsNeedShowMessageWarning())
            {
                Logger.WriteGASendEvent("LogInfo", "Has Failed", "-", GAConstants.GANUMBER);
                return;
            }

            Logger.WriteGASendEvent("LogInfo", "All Succeed", "-", GAConstants.GANUMBER);
        }
        #endregion
    }
}
