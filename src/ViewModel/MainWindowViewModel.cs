/*
 * Runs a six-step installer wizard in WPF. The steps are EULA, printer selection, function
 * selection, install content, install progress and completion, and they map to WizardPage entries
 * 0 to 5. On Next, NextPage checks the current PageArea, moves SwitchPages to the next view, then
 * calls FinishPage to advance PageArea and SelectedIndex together. On Back, InitBackPage reverses
 * that move, restyles the step just left and pops the frame journal. Each later view is built from
 * data held by the one before it: selected printers, then DriverCollection, then ListModuleConfig.
 * The printer step awaits module info away from the UI thread and comes back through
 * Utilities.RunInUiThreadSync.
 */
using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Install.Model;
using Install.Properties;
using Install.View;
using Install.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Constants = Install.Common.Constants;
using Convert = System.Convert;

namespace Install.ViewModel
{
    /// <summary>
    /// Property setters go through PropertyChangedBase.OnPropertyChanged, and only when the value
    /// actually changes, so window bindings follow wizard state without redundant notifications.
    /// </summary>
    public class MainWindowViewModel : PropertyChangedBase
    {
        #region Variable Definition
        /// <summary>
        /// Zero-based WizardPage step, 0 to 5; assign it through SelectedIndex so the step images
        /// are redrawn, except where the old value must be read before the change.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Index of the page left by the most recent BackPage, kept so that page can be restyled
        /// after SelectedIndex has moved down.
        /// </summary>
        private int lastIndex;
        private bool isButtonBackVisible;
        /// <summary>
        /// Starting labels match the EULA step that the constructor shows first.
        /// </summary>
        private string contentNextButton = Resources.UI_EULA_NEXT;
        private string contentBackButton = Resources.UI_SELECT_FUNC_BACK;
        private bool isButtonNextVisible = true;
        /// <summary>
        /// Starts false, so Next stays disabled until the license view raises
        /// EventEnableButtonNext.
        /// </summary>
        private bool isButtonNextEnable;
        private LicenseContentView licenseContentView;
        private List<string> listMenuContext;
        private readonly GASetting gaSetting = new GASetting();
        /// <summary>
        /// Created once and reused on every visit to the printer step, so its selection survives
        /// going back and forward.
        /// </summary>
        readonly SelectPrinterView selectPrinterView = new SelectPrinterView("SELECT_PRINTER");
        /// <summary>
        /// Stays null until module info loads; each successful pass through the printer step
        /// replaces it with a view built from the fresh driver list.
        /// </summary>
        private SelectFuncView selectFuncView;
        private InstallationStatusView installationStatusView;
        private ConfirmInstallationView confirmInstallation;
        /// <summary>
        /// Built lazily by the WizardPage getter on first read.
        /// </summary>
        private ReadOnlyCollection<WizardPageModel> wizardPage = null;
        #endregion

        #region Constructor
        /// <summary>
        /// CommandButton and the two subscriptions must come before the license view is built,
        /// because the view receives the events' delegate values as they stand at that moment.
        /// </summary>
        public MainWindowViewModel()
        {
            Logger.WriteDebugging("START");
            CommandButton();
            EventEnableButtonNext += LinkEventEnableButtonNext;
            EventDisableButtonNext += LinkEventDisableButtonNext;
            // Delegates are immutable, so the view keeps the handler list it gets here even if
            // handlers are later removed from the events.
            licenseContentView = new LicenseContentView(EventEnableButtonNext, EventDisableButtonNext);
            SwitchPages.NavigatePage(licenseContentView);
            // The first read of WizardPage builds all six pages as "Normal"; marking step 0
            // current lets ChangeStatusPage draw its current image.
            WizardPage[0].StatusPage = "CurrentPage";
            ChangeStatusPage(0);
            Logger.WriteDebugging("END");
        }

        #endregion

        #region Public Properties - Event
        public event EnableButtonNextEventHandler EventEnableButtonNext;
        public event DisableButtonNextEventHandler EventDisableButtonNext;

        #region Delegate Method
        public delegate void EnableButtonNextEventHandler(object sender, EventArgs e);
        public delegate void DisableButtonNextEventHandler(object sender, EventArgs e);


        #endregion
        #endregion

        #region Public Properties
        /// <summary>
        /// Lazily creates the six step models; every method that indexes pages goes through this
        /// getter, so none sees a null collection.
        /// </summary>
        public ReadOnlyCollection<WizardPageModel> WizardPage
        {
            get
            {
                if (wizardPage == null)
                    CreatePages();

                return wizardPage;
            }
        }
        public ICommand BackPageCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        /// <summary>
        /// Changing the index restyles the new step as current; the rest of each transition is
        /// handled by FinishPage or BackPage.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value != selectedIndex)
                {
                    // Must run before the field is overwritten, because SetPageFinisherAhead reads
                    // the old selectedIndex to spot a move from step 5 back to 4.
                    SetPageFinisherAhead(value);
                    selectedIndex = value;
                    WizardPage[SelectedIndex].StatusPage = "CurrentPage";
                    // On reaching the last step, step 4 is also marked finished here, so the rail
                    // is correct even when the index is set directly rather than through
                    // FinishPage.
                    if (selectedIndex == 5)
                    {
                        WizardPage[SelectedIndex - 1].StatusPage = "Finisher";
                        ChangeStatusPage(SelectedIndex - 1);
                    }

                    ChangeStatusPage(SelectedIndex);
                    OnPropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        public string ContentNextButton
        {
            get => contentNextButton;
            set
            {
                if (value != contentNextButton)
                {
                    contentNextButton = value;
                    OnPropertyChanged(nameof(ContentNextButton));
                }
            }
        }

        public string ContentBackButton
        {
            get => contentBackButton;
            set
            {
                if (value != contentBackButton)
                {
                    contentBackButton = value;
                    OnPropertyChanged(nameof(ContentBackButton));
                }
            }
        }

        public bool IsButtonBackVisible
        {
            get => isButtonBackVisible;
            set
            {
                if (value != isButtonBackVisible)
                {
                    isButtonBackVisible = value;
                    OnPropertyChanged(nameof(IsButtonBackVisible));
                }
            }
        }
        public bool IsButtonNextVisible
        {
            get => isButtonNextVisible;
            set
            {
                if (value != isButtonNextVisible)
                {
                    isButtonNextVisible = value;
                    OnPropertyChanged(nameof(IsButtonNextVisible));
                }
            }
        }

        public List<string> ListMenuContext
        {
            get => listMenuContext;
            set
            {
                if (value != listMenuContext)
                {
                    listMenuContext = value;
                    OnPropertyChanged(nameof(ListMenuContext));
                }
            }
        }

        public bool IsButtonNextEnable
        {
            get => isButtonNextEnable;
            set
            {
                if (value != isButtonNextEnable)
                {
                    isButtonNextEnable = value;
                    OnPropertyChanged(nameof(IsButtonNextEnable));
                }
            }
        }

        /// <summary>
        /// Is false when the printer view or its view model is missing, instead of throwing.
        /// </summary>
        public bool IsSelectedPrinter
        => selectPrinterView != null
           && selectPrinterView.ViewModel != null
           && selectPrinterView.ViewModel.IsSelectedPrinter();
        #endregion
        #region PageArea
        /// <summary>
        /// Moved only by +1 in FinishPage and -1 in InitBackPage, so it stays in step with
        /// SelectedIndex only if both are changed together.
        /// </summary>
        public PageArea PageArea { get; set; }
        #endregion
        /// <summary>
        /// Set only in NextPageWithComplete, just before the window closes.
        /// </summary>
        public bool IsFinishSetup { get; set; }
        #region Action Method Button Next

        /// <summary>
        /// Gate for leaving the function step: it is false when no function view exists yet, and
        /// otherwise it runs the driver checks and logs a GA event with the user's choices.
        /// </summary>
        public bool CanNexttoPageInstallContentScreen()
        {
            Logger.WriteDebugging("START");

            if (selectFuncView == null)
            {
                Logger.WriteDebugging("Check value : {0}", false);
                return false;
            }

            bool result = CheckCanNexttoPageInstall();
            // The GA label is "Change" when the view model's IsChangeCheckBox is set and "Default"
            // otherwise.
            string selectOptionChangeInstall = selectFuncView.ViewModel.IsChangeCheckBox ? "Change" : "Default";
            Logger.WriteGASendEvent("SelectFunction", selectOptionChangeInstall, selectFuncView.ViewModel.IsOpenConfirmDriver.ToString(), GAConstants.GANUMBER);
            Logger.WriteDebugging("Check value : {0}", result);
            Logger.WriteDebugging("END");
            return result;
        }
        #endregion
        #region Action Method Button Back
        /// <summary>
        /// Order matters: the index moves first, then the page left is restyled, then the frame
        /// navigates back. Example going from step 2 to 1: step 1 becomes current and the connector
        /// under step 0 shows finished; then step 2 reverts to its normal image and the connector
        /// under step 1 to normal.
        /// </summary>
        public void BackPage()
        {
            Logger.WriteDebugging("START");
            InitBackPage();
            WizardPage[lastIndex].StatusPage = "FinisherAhead";
            ChangeStatusPage(lastIndex);
            CheckPageArea();
            Logger.WriteDebugging("END");
        }
        #endregion
        #region Method
        
        /// <summary>
        /// Runs after InitBackPage has decremented PageArea, so it sees the area being returned to.
        /// </summary>
        private void CheckPageArea()
        {
            // Compares enum values by their underlying order: at the printer step or earlier, Back
            // is hidden.
            if (PageArea <= PageArea.PageSelectPrinter)
            {
                IsButtonBackVisible = false;
            }

            // With no journal entry there is nothing to return to; the label updates below are
            // skipped as well.
            if (!SwitchPages.MWindow.MainFrame.CanGoBack)
            {
                return;
            }

            SwitchPages.MWindow.MainFrame.GoBack();

            if (PageArea == PageArea.PageSelectFunc)
            {
                ContentBackButton = Resources.UI_SELECT_FUNC_BACK;
                ContentNextButton = Resources.UI_SELECT_FUNC_NEXT;
            }
            else if (PageArea == PageArea.PageEula)
            {
                ContentNextButton = Resources.UI_EULA_NEXT;
            }
        }

        /// <summary>
        /// Shows Next again, because it may have been hidden on a later step.
        /// </summary>
        private void InitBackPage()
        {
            IsButtonNextVisible = true;
            // At step 0 nothing moves and lastIndex keeps whatever value it had before.
            if (SelectedIndex != 0)
            {
                PageArea = PageArea - 1;
                lastIndex = SelectedIndex;
                SelectedIndex = SelectedIndex - 1;
            }
        }

        /// <summary>
        /// Dispatches on the string status; "Normal" and any other value match no case and leave
        /// the images unchanged.
        /// </summary>
        private void ChangeStatusPage(int index)
        {
            string pageType = WizardPage[index].StatusPage;
            switch (pageType)
            {
                case "CurrentPage":
                    CurrentPage(index);
                    break;
                case "Finisher":
                    FinishPage(index);
                    break;
                case "FinisherAhead":
                    FinisherAhead(index);
                    break;
            }
        }

        /// <summary>
        /// Sets the step's "current" image and, for steps 1 to 5, turns the connector under the
        /// previous step to finished. Step 0 has no previous connector, so its own connector is
        /// reset to normal.
        /// </summary>
        private void CurrentPage(int index)
        {
            Uri imagePathVertical = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Finished.png");
            if (WizardPage[index] == null)
            {
                return;
            }
            
            switch (index)
            {
                case 0:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_1_Current.png");
                    Uri linePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index, linePath);
                    break;
                }
                case 1:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_2_Current.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 2:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_3_Current.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 3:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_4_Current.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 4:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_5_Current.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 5:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_6_Current.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
            }
        }

        /// <summary>
        /// Swaps only the step image to the finished one; connectors are handled by CurrentPage and
        /// FinisherAhead.
        /// </summary>
        private void FinishPage(int index)
        {
            if (WizardPage[index] != null)
            {
                Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Finished.png");
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri(imagePath.AbsoluteUri);
                bitmap.EndInit();
                bitmap.Freeze();
                WizardPage[index].ImagePath = bitmap;
            }
        }

        /// <summary>
        /// Reverts a step the user has backed out of: it gets the normal image and, from step 1 up,
        /// the connector under the previous step goes back to normal.
        /// </summary>
        private void FinisherAhead(int index)
        {
            Uri imagePathVertical = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png");
            if (WizardPage[index] == null)
            {
                return;
            }
            
            switch (index)
            {
                // Step 0 has no connector above it, so only its image is reset.
                case 0:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_1_Normal.png");
                    SetImageStep(index, imagePath);
                    break;
                }
                case 1:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_2_Normal.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 2:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_3_Normal.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 3:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_4_Normal.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 4:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_5_Normal.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
                case 5:
                {
                    Uri imagePath = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_6_Normal.png");
                    SetImageStep(index, imagePath);
                    SetLinePath(index - 1, imagePathVertical);
                    break;
                }
            }
        }
        /// <summary>
        /// Freezing makes the bitmap unmodifiable and usable across threads. The Uri is rebuilt
        /// from its absolute form before loading.
        /// </summary>
        private void SetImageStep(int index, Uri uri)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(uri.AbsoluteUri);
            bitmap.EndInit();
            bitmap.Freeze();
            WizardPage[index].ImagePath = bitmap;
        }

        /// <summary>
        /// A page's LinePath is the connector drawn below that step; the callers pass index - 1 to
        /// change the connector leading into a step.
        /// </summary>
        private void SetLinePath(int index, Uri uri)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(uri.AbsoluteUri);
            bitmap.EndInit();
            bitmap.Freeze();
            WizardPage[index].LinePath = bitmap;
        }

        /// <summary>
        /// Entry order fixes the indices 0 to 5 that SelectedIndex and every switch in this class
        /// rely on.
        /// </summary>
        private void CreatePages()
        {
            List<WizardPageModel> list = new List<WizardPageModel> {CreatePageModel1(), CreatePageModel2(), CreatePageModel3(), CreatePageModel4(), CreatePageModel5(), CreatePageModel6()};

            wizardPage = new ReadOnlyCollection<WizardPageModel>(list);
        }

        /// <summary>
        /// All six factories share this shape. Each sets IndexPage to the entry's position, the
        /// normal image and connector, status "Normal" and that step's localized name.
        /// </summary>
        private WizardPageModel CreatePageModel1()
        {
            string image = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_1_Normal.png").AbsoluteUri;
            string line = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png").AbsoluteUri;
            return new WizardPageModel
            {
                ImagePath = GetBitmap(image),
                IndexPage = 0,
                StatusPage = "Normal",
                PageName = Resources.UI_STEP_AREA_EULA,
                LinePath = GetBitmap(line)
            };
        }

        private WizardPageModel CreatePageModel2()
        {
            string image = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_2_Normal.png").AbsoluteUri;
            string line = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png").AbsoluteUri;
            return new WizardPageModel
            {
                ImagePath = GetBitmap(image),
                IndexPage = 1,
                StatusPage = "Normal",
                PageName = Resources.UI_STEP_AREA_SELECT_PRINTER,
                LinePath = GetBitmap(line)
            };
        }

        private WizardPageModel CreatePageModel3()
        {
            string image = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_3_Normal.png").AbsoluteUri;
            string line = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png").AbsoluteUri;
            return new WizardPageModel
            {
                ImagePath = GetBitmap(image),
                IndexPage = 2,
                StatusPage = "Normal",
                PageName = Resources.UI_STEP_AREA_SELECT_FUNC,
                LinePath = GetBitmap(line)
            };
        }

        private WizardPageModel CreatePageModel4()
        {
            string image = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_4_Normal.png").AbsoluteUri;
            string line = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png").AbsoluteUri;
            return new WizardPageModel
            {
                ImagePath = GetBitmap(image),
                IndexPage = 3,
                StatusPage = "Normal",
                PageName = Resources.UI_STEP_AREA_INSTALL_CONTENT,
                LinePath = GetBitmap(line)
            };
        }

        private WizardPageModel CreatePageModel5()
        {
            string image = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_5_Normal.png").AbsoluteUri;
            string line = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png").AbsoluteUri;
            return new WizardPageModel
            {
                ImagePath = GetBitmap(image),
                IndexPage = 4,
                StatusPage = "Normal",
                PageName = Resources.UI_STEP_AREA_INSTALL_PROGRESS,
                LinePath = GetBitmap(line)
            };
        }

        private WizardPageModel CreatePageModel6()
        {
            string image = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_6_Normal.png").AbsoluteUri;
            string line = new Uri("pack://application:,,,/Install;component/Resource/Image/InstallState_Vertical_Normal.png").AbsoluteUri;
            return new WizardPageModel
            {
                ImagePath = GetBitmap(image),
                IndexPage = 5,
                StatusPage = "Normal",
                PageName = Resources.UI_STEP_AREA_COMPLETE,
                LinePath = GetBitmap(line)
            };
        }
        
        /// <summary>
        /// Loads a pack resource into a frozen bitmap for the initial page models.
        /// </summary>
        private BitmapImage GetBitmap(string uri)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(uri);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// One of three outcomes. If no driver is selected at all, a warning is shown and the
        /// result is false. If some printers have no function, the user is asked to confirm, and
        /// their answer becomes the result. Otherwise it navigates on and the result is true.
        /// </summary>
        private bool CheckCanNexttoPageInstall()
        {
            //  Check is check any Printer dont select any function
            // if not any function warning message
            // if has some Printer dont select any function confirm can navigate to next page or not
            // else next to page install Content
            bool result = true;
            // Handed to IsDriverSelectFunc and then shown in the confirm message, so any names
            // that call adds become the printer list the user sees.
            List<string> listDriveUncheckIdPrinter = new List<string>();
            if ((!selectFuncView.ViewModel.IsSelectedDriverSW()))
            {
                // Warning Message when any printer don't have any function
                ShowMessageConfirm();
                result = false;
            }
            else if (!selectFuncView.ViewModel.IsDriverSelectFunc(listDriveUncheckIdPrinter))
            {
                // Confirm Message when any printer don't have any function
                result = UncheckedPrinter(listDriveUncheckIdPrinter);
            }
            else
            {
                // Next to page install Cotent if all printer have any function 
                NextToPage();
            }
            return result;
        }
        
        /// <summary>
        /// Builds the confirmation page from the current function view's DriverCollection. A new
        /// view is created on every pass, so it reflects the latest choices.
        /// </summary>
        private void NextToPage()
        {
            ContentNextButton = Resources.UI_INSTALL_CONTENT_NEXT;
            confirmInstallation = new ConfirmInstallationView(selectFuncView.ViewModel.DriverCollection, "INSTALL_CONTENT");
            SwitchPages.NavigatePage(confirmInstallation);
            IsButtonBackVisible = true;

        }


        private void ShowMessageConfirm()
        {
            ConfirmMessageSettings confirmMessageWarning = new ConfirmMessageSettings
            {
                MessageType = MessageType.WarningError,
                MessageHeader = Resources.UI_WARNING_TITLE,
                MessageContent = Resources.MSG_ANY_PRINTER_HAS_NO_FUNC
            };

            ConfirmMessageUtils.ShowConfirmMessage(confirmMessageWarning);
        }

        /// <summary>
        /// Unlike the plain warning, this passes true as ShowConfirmMessage's second argument; its
        /// return value is not used.
        /// </summary>
        private void ShowPopupSharedPrinter()
        {
            ConfirmMessageSettings confirmMessageWarning = new ConfirmMessageSettings
            {
                MessageType = MessageType.SharedPrinter,
                MessageHeader = Resources.UI_WARNING_TITLE,
                MessageContent = Resources.MSG_CONFIRM_SHARED_PRINTER
            };

            ConfirmMessageUtils.ShowConfirmMessage(confirmMessageWarning, true);
        }
        #endregion

        #region Method

        /// <summary>
        /// Enables Next and removes itself from the event. The license view still holds the
        /// delegate captured at construction, so calls made through that delegate still reach this
        /// handler.
        /// </summary>
        private void LinkEventEnableButtonNext(object sender, EventArgs e)
        {
            Logger.WriteDebugging("START");
            IsButtonNextEnable = true;
            EventEnableButtonNext -= LinkEventEnableButtonNext;
            Logger.WriteDebugging("END");
        }
        /// <summary>
        /// Turns Next off when the license view raises the disable event.
        /// </summary>
        private void LinkEventDisableButtonNext(object sender, EventArgs e)
        {
            Logger.WriteDebugging("START");
            IsButtonNextEnable = false;
            EventDisableButtonNext -= LinkEventEnableButtonNext;
            Logger.WriteDebugging("END");
        }
        /// <summary>
        /// Both commands can always execute and ignore their string argument, so whether Next is
        /// usable depends only on the IsButtonNextEnable binding.
        /// </summary>
        private void CommandButton()
        {
            Logger.WriteDebugging("START");
            BackPageCommand = new RelayCommand<string>(s => true, s => BackPage());
            NextPageCommand = new RelayCommand<string>(s => true, s => NextPage());
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Declared async void because the command calls it directly; only the printer branch
        /// awaits, and every early return leaves PageArea and SelectedIndex unchanged.
        /// </summary>
        private async void NextPage()
        {
            Logger.WriteDebugging("START");
            Logger.WriteDebugging("PageArena : {0}", PageArea);

            // The completion step closes the wizard instead of advancing.
            if (PageArea == PageArea.PageComplete)
            {
                NextPageWithComplete();
            }
            else
            {
                // Back is shown by default; the EULA and install-content branches hide it again.
                IsButtonBackVisible = true;

                switch (PageArea)
                {
                    case PageArea.PageEula:
                        NextPageWithPageEula();
                        break;
                    case PageArea.PageSelectPrinter:
                        ContentBackButton = Resources.UI_SELECT_FUNC_BACK;
                        // While Select Printer
                        // If not select printer. Show Warning and no thing
                        // Else navigate to SelectFuncView
                        // Resumes on the UI thread, so FinishPage below advances PageArea and
                        // SelectedIndex there and not beside the user's next click.
                        if (!await NavigateToSelectPrinterFunc().ConfigureAwait(true))
                        {
                            // Covers a missing printer view, no selection, cancellation and empty
                            // module info; the user stays on the printer step.
                            return;
                        }

                        // Already on the UI thread after the ConfigureAwait(true) await; the
                        // synchronous marshal keeps the focus call ordered before FinishPage.
                        Utilities.RunInUiThreadSync(() =>
                        {
                            // Switch Focus to Next button
                            SwitchPages.MWindow.btnNext.Focus();
                        });
                        break;
                    case PageArea.PageSelectFunc:
                        ContentBackButton = Resources.UI_INSTALL_CONTENT_BACK;
                        // While Select Functions (SW) Printer
                        // If any printer don't have functions: warning and no thing
                        // If some Printer dont have any functions: confirm can navigate to next page or not
                        // If All printer have functions: Next page install content
                        if (selectFuncView.ViewModel == null)
                        {
                            // A null view model here would otherwise throw inside
                            // CanNexttoPageInstallContentScreen.
                            return;
                        }
                        if (!CanNexttoPageInstallContentScreen())
                        {
                            return;
                        }

                        // This runs on the UI thread only because
                        // CanNexttoPageInstallContentScreen contains no await; adding one before
                        // here would need to resume on the UI thread as the select-printer
                        // branch does.
                        SwitchPages.MWindow.btnNext.Focus();
                        break;
                    // Install content leads to install progress; Next there is disabled until
                    // something sets IsButtonNextEnable again.
                    case PageArea.PageInstallContent:
                        NavigateToInstallStatusPage();
                        break;
                    // Any other area, such as install progress, returns without advancing.
                    default:
                        return;
                }

                // Reached only after a branch has navigated, so the step indices move to match the
                // page now shown.
                FinishPage();
            }
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Example from the EULA: PageArea becomes PageSelectPrinter and SelectedIndex becomes 1.
        /// The setter makes step 1 current and the connector under step 0 finished, then step 0's
        /// image is set to finished.
        /// </summary>
        private void FinishPage()
        {
            // Index Page Wizard Page
            PageArea = PageArea + 1;
            SelectedIndex++;
            if (SelectedIndex > 0)
            {
                WizardPage[SelectedIndex - 1].StatusPage = "Finisher";
                ChangeStatusPage(SelectedIndex - 1);
            }
        }

        /// <summary>
        /// Back is hidden because the printer step is the earliest step that hides it, matching
        /// CheckPageArea.
        /// </summary>
        private void NextPageWithPageEula()
        {
            IsButtonBackVisible = false;
            ShowPopupSharedPrinter();
            ContentNextButton = Resources.UI_SELECT_PRINTER_NEXT;
            // Adds the view's own Loaded handler before navigation, so it runs when the frame
            // loads the page.
            selectPrinterView.Loaded += selectPrinterView.SelectPrinterView_Loaded;
            // Reset to OFF first, so GA is switched ON only when the license view reports true;
            // false and null both leave it OFF.
            gaSetting.UpdateGAInfomation(GAStatus.OFF);
            if (licenseContentView.IsEnableGA == true)
            {
                gaSetting.UpdateGAInfomation(GAStatus.ON);
            }
            SwitchPages.NavigatePage(selectPrinterView);
            SwitchPages.MWindow.btnNext.Focus();


        }

        /// <summary>
        /// Requires installationStatusView, which is set only by NavigateToInstallStatusPage, so
        /// this step has to be reached after the install-progress page was built.
        /// </summary>
        private void NextPageWithComplete()
        {
            installationStatusView.ViewModel.DeleteDirInstall();
            installationStatusView.ViewModel.ConfirmRestart();
            IsFinishSetup = true;

            // Draws the last step as current before the window closes.
            WizardPage[5].StatusPage = "CurrentPage";
            ChangeStatusPage(5);

            SwitchPages.MWindow.Close();
        }

        #region NavigateToInstallStatusView
        /// <summary>
        /// Next is disabled while the selection is checked and module info loads. Each failure path
        /// turns it back on, except a missing view model, which leaves Next disabled.
        /// </summary>
        private async Task<bool> NavigateToSelectPrinterFunc()
        {
            if (selectPrinterView.ViewModel == null)
            {
                IsButtonBackVisible = false;
                return false;
            }
            IsButtonNextEnable = false;

            if (!selectPrinterView.ViewModel.IsSelectedPrinter())
            {
                IsButtonBackVisible = false;

                ConfirmMessageSettings confirmMessageWarning = new ConfirmMessageSettings
                {
                    MessageType = MessageType.WarningError,
                    MessageHeader = Resources.UI_WARNING_TITLE,
                    MessageContent = Resources.MSG_NO_PRINTER_SELECTED
                };

                ConfirmMessageUtils.ShowConfirmMessage(confirmMessageWarning);
                IsButtonNextEnable = true;
                Logger.WriteDebugging("END");
                return false;
            }
            // Continuations below may run off the UI thread, which is why window and navigation
            // work after this point goes through RunInUiThreadSync.
            return await NavigateToNotSelectPrinterAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Opens the module-info progress window; if the view model reports cancellation, the
        /// window is closed and the step does not advance.
        /// </summary>
        private async Task<bool> NavigateToNotSelectPrinterAsync()
        {
            IsButtonBackVisible = false;
            var moduleInfo = new ProgressBarForModuleInfoView();
            SwitchPages.ShowWindow(moduleInfo);
            // Module info is fetched only while CancelProgress returns false.
            if (!moduleInfo.ViewModel.CancelProgress())
            {
                return await NavigateToSelectPrinterCancelProgressAsync(moduleInfo).ConfigureAwait(false);
            }
            IsButtonBackVisible = false;
            Utilities.RunInUiThreadSync(() =>
            {
                moduleInfo.Close();
            });
            IsButtonNextEnable = true;
            Logger.WriteDebugging("END");
            return false;
        }

        /// <summary>
        /// Loads module info for both the searched and the manually added printers. Null, an empty
        /// result or a cancellation during the load all close the window and return false.
        /// </summary>
        private async Task<bool> NavigateToSelectPrinterCancelProgressAsync(ProgressBarForModuleInfoView moduleInfo)
        {
            var moduleDrivers = await moduleInfo.GetModuleInfoAsync(selectPrinterView.ViewModel.PrinterSearch, selectPrinterView.ViewModel.PrinterManual).ConfigureAwait(false);
            if (moduleDrivers == null || moduleDrivers.Count == 0 || moduleInfo.ViewModel.CancelProgress())
            {
                Utilities.RunInUiThreadSync(() =>
                {
                    moduleInfo.Close();
                });
                IsButtonNextEnable = true;
                Logger.WriteDebugging("END");
                return false;
            }
            // Returns true only after this synchronous UI-thread call has shown the function page,
            // so FinishPage runs after the new view is in place.
            RunInUINavigateToSelectPrinter(moduleDrivers, moduleInfo);
            return true;
        }

        /// <summary>
        /// Creates SelectFuncView on the UI thread, because WPF elements belong to the thread that
        /// creates them. The progress window is closed before navigating.
        /// </summary>
        private void RunInUINavigateToSelectPrinter(Collection<ModuleDriverSWListener> moduleDrivers, ProgressBarForModuleInfoView moduleInfo)
        {
            Utilities.RunInUiThreadSync(() =>
            {
                IsButtonBackVisible = true;
                moduleInfo.Close();
                selectFuncView = new SelectFuncView(moduleDrivers, "SELECT_SW");
                SwitchPages.NavigatePage(selectFuncView);
                IsButtonNextEnable = true;
            });
        }
        #endregion
        #region NavigateToConfirmationView

        /// <summary>
        /// Disables the window's close controls before install progress starts. The custom close
        /// button is hidden, and the system menu's close item is greyed out through user32: 0xF060
        /// is SC_CLOSE and 0x1 is MF_GRAYED.
        /// </summary>
        private void NavigateToInstallStatusPage()
        {
            // Built from the module list that the confirmation page holds, so confirmInstallation
            // must have been created on an earlier pass.
            installationStatusView = new InstallationStatusView(confirmInstallation.ViewModel.ListModuleConfig, "INSTALL_PROGRESS");
            IsButtonBackVisible = false;

            SwitchPages.MWindow.ShowCloseButton = false;
            try
            {
                // Passing false gets the window's own system menu rather than resetting it; an
                // InvalidOperationException is logged and the navigation still goes ahead.
                IntPtr systemMenu = NativeMethods.GetSystemMenu(new WindowInteropHelper(SwitchPages.MWindow).Handle, false);
                NativeMethods.EnableMenuItem(systemMenu, 0xF060, 0x1);
            }
            catch (InvalidOperationException ex)
            {
                Logger.WriteError(ex);
            }
            InitNavigationToInstallStatusPage();

            SwitchPages.NavigatePage(installationStatusView);
        }

        /// <summary>
        /// Next is relabelled for completion but starts disabled.
        /// </summary>
        private void InitNavigationToInstallStatusPage()
        {
            IsButtonNextVisible = true;
            IsButtonBackVisible = false;
            ContentNextButton = Resources.UI_INSTALL_PROGRESS_COMPLETE;
            IsButtonNextEnable = false;
        }
        #endregion
        #region Confirm Unchecked Printer
        /// <summary>
        /// Returns true only when the user confirms, and false on decline, dismissal or an
        /// InvalidOperationException while showing the dialog.
        /// </summary>
        private bool UncheckedPrinter(List<string> listUncheckPrinter)
        {
            string sUncheckedPrinter = string.Empty;
            // Each name is followed by a newline; Trim then removes any Constants.NewLine
            // characters from both ends of the joined list.
            foreach (var uncheckPrinter in listUncheckPrinter)
            {
                sUncheckedPrinter += uncheckPrinter + Environment.NewLine;
            }
            try
            {
                bool? result = ConfirmMessageUtils.ShowConfirmMessage(new ConfirmMessageSettings
                {
                    MessageType = MessageType.Information,
                    MessageHeader = Resources.UI_CONFIRM_TITLE,
                    MessageContent = Resources.MSG_ALL_PRINTER_HAS_NO_FUNC + Environment.NewLine +
                                     sUncheckedPrinter.Trim(Constants.NewLine)
                });
                return ConfirmUnCheckPrinter(result);
            }
            catch (InvalidOperationException ex)
            {
                Logger.WriteError(ex);

                return false;
            }
        }

        /// <summary>
        /// Only an explicit true proceeds; null and false both keep the user on the function step.
        /// The confirmed path does the same navigation as NextToPage.
        /// </summary>
        private bool ConfirmUnCheckPrinter(bool? result)
        {
            if (result.GetValueOrDefault())
            {
                ContentNextButton = Resources.UI_INSTALL_CONTENT_NEXT;
                confirmInstallation = new ConfirmInstallationView(selectFuncView.ViewModel.DriverCollection, "INSTALL_CONTENT");
                SwitchPages.NavigatePage(confirmInstallation);
                IsButtonBackVisible = true;
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Applies only to the move from step 5 back to 4: step 5 is reverted to its normal image
        /// and the connector under step 4 to normal.
        /// </summary>
        private void SetPageFinisherAhead(int value)
        {
            if (selectedIndex == 5 && value == 4)
            {
                WizardPage[selectedIndex].StatusPage = "FinisherAhead";
                ChangeStatusPage(selectedIndex);
            }
        }
        #endregion
        /// <summary>
        /// Win32 entry points used to grey out the window's close item during installation.
        /// </summary>
        internal class NativeMethods
        {
            [DllImport("user32.dll")]
            internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

            [DllImport("user32.dll")]
            internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

            [DllImport("Shell32.dll")]
            internal static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);
        }
    }
    
}
