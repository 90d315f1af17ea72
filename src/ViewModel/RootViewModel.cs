/*
 * View model for the application's root view. It exposes notice information and the page
 * collection, and both setters raise change notification only when the assigned value differs. Its
 * three commands are created lazily on first access. RequestView can always run and passes the
 * current Pages collection to the shared request handler. UpdateApp and IgnoreUpdate run only
 * while CanExecuteYes allows it.
 */
using Install.Common;
using Install.Model;
using Install.View;
using Install.ViewModel.Base;
using System.Collections.ObjectModel;

namespace Install.ViewModel
{
    public class RootViewModel : BaseViewModel
    {
        #region Properties

        private VersionModel _noticeInformation;
        public VersionModel NoticeInformation
        {
            get { return _noticeInformation; }
            set
            {
                // Assigning the same value again raises no PropertyChanged event.
                if (_noticeInformation != value)
                {
                    _noticeInformation = value;
                    OnPropertyChanged(nameof(NoticeInformation));
                }
            }
        }

        private ObservableCollection<BasePage> _pages;
        public ObservableCollection<BasePage> Pages
        {
            get { return _pages; }
            set
            {
                if (_pages != value)
                {
                    _pages = value;
                    OnPropertyChanged(nameof(Pages));
                }
            }
        }

        private CommandHandler _requestView;
        /// <summary>
        /// Request View
        /// </summary>
        public CommandHandler RequestView
        {
            // The handler is built on first access and cached, so bindings always get the same
            // instance.
            get => _requestView ?? (_requestView = new CommandHandler(param => ProcessRequestView(param), () => true));
        }
        public void ProcessRequestView(object param)
        {
            // Passes Pages as it is now, which is null if it has not been assigned yet.
            CommonProcessRequestView(param, Pages);
        }

        private CommandHandler _updateApp;
        /// <summary>
        /// Update App
        /// </summary>
        public CommandHandler UpdateApp
        {
            // Both update commands share the CanExecuteYes gate, so they are enabled and disabled
            // together.
            get => _updateApp ?? (_updateApp = new CommandHandler(param => ProcessUpdateApp(param), () => CanExecuteYes()));
        }

        private CommandHandler _ignoreUpdate;
        /// <summary>
        /// Ignore update
        /// </summary>
        public CommandHandler IgnoreUpdate
        {
            get => _ignoreUpdate ?? (_ignoreUpdate = new CommandHandler(param => ProcessIgnoreUpdate(param), () => CanExecuteYes()));
        }
        #endregion

        #region Methods
        #endregion
    }
}
