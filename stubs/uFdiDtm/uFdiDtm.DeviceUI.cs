// Stand-in for the maker's device framework: the device UI host's services, view models and edit contexts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using uDTM.Common;
using uFdiDtm.Common;
using uFdiDtm.DataContracts;
using uFdiDtm.DeviceUI.Model;
using uFdiDtm.DeviceUI.ViewModel;

namespace uFdiDtm.DeviceUI
{
    /// <summary>
    /// Dialog service of the device UI host.
    /// </summary>
    public interface IUiDmsHandler
    {
        MessageBoxResult ShowUserDialog(string title, string text, MessageBoxImage icon, MessageBoxButton buttons);
    }

    /// <summary>
    /// Shows the host's dialogs as WPF message boxes.
    /// </summary>
    public class UiDmsHandler : IUiDmsHandler, IDisposable
    {
        public MessageBoxResult ShowUserDialog(string title, string text, MessageBoxImage icon, MessageBoxButton buttons)
        {
            return MessageBox.Show(text, title, buttons, icon);
        }

        public void Dispose()
        {
        }
    }

    public delegate void CloseEventDelegate();

    /// <summary>
    /// A view that the device UI host shows and releases.
    /// </summary>
    public interface IDeviceUIView
    {
        bool Initialize();
        void OnOnlineStateChanged(bool state);
        void Refresh();
        bool PrepareToRelease();
        event CloseEventDelegate Close;
    }
}

namespace uFdiDtm.DeviceUI.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The identification header above the device UI.
    /// </summary>
    public class DeviceIdentificationHeaderViewModel : ViewModelBase
    {
        public string DeviceName { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
        public string Version { get; set; }
        public LicenseType LicenseType { get; set; }
        public string DeviceIcon { get; set; }
        public string ManufactureIcon { get; set; }
    }

    /// <summary>
    /// Base of the view model that the device UI host creates for a UI part.
    /// </summary>
    public abstract class DeviceUiHostViewModelBase : ViewModelBase, IDisposable
    {
        protected IUiDmsHandler _UiDmsHandler;
        protected PackageInfo _PackageInfo;
        protected Dispatcher _Dispatcher;
        protected ILogger _Log;
        protected EditContextManager _EditContextManager;
        protected string _PackagePath;
        private bool _IsShowProgressView;

        protected DeviceUiHostViewModelBase(IUiDmsHandler uiDmsHandler, PackageInfo packageInfo, Dispatcher dispatcher, List<EntryPoint> rootMenuList, ILogger log)
        {
            _UiDmsHandler = uiDmsHandler;
            _PackageInfo = packageInfo;
            _Dispatcher = dispatcher;
            _Log = log;
            _EditContextManager = new EditContextManager();
        }

        /// <summary>
        /// Keeps track of the edit context the host has made active.
        /// </summary>
        public EditContextManager EditContextManager
        {
            get { return _EditContextManager; }
        }

        /// <summary>
        /// True while a commit or a revert runs.
        /// </summary>
        public bool IsShowProgressView
        {
            get { return _IsShowProgressView; }
            set { _IsShowProgressView = value; OnPropertyChanged("IsShowProgressView"); }
        }

        /// <summary>
        /// The framework builds its navigation for the language here; the stand-in has no navigation.
        /// </summary>
        public void Initialize(int languageId)
        {
        }

        public abstract MessageBoxResult ShowMessageBox(string title, string messageBoxText, MessageBoxImage icon, MessageBoxButton buttons);

        protected virtual void OnDispose(bool isDisposable)
        {
        }

        public void Dispose()
        {
            OnDispose(true);
        }
    }
}

namespace uFdiDtm.DeviceUI.Model
{
    /// <summary>
    /// Holds the active edit context and tells when the host makes another one active.
    /// </summary>
    public class EditContextManager
    {
        private EditContext _ActiveEditContext;

        public event Action<EditContext, EditContext> ActiveEditContextChanged;

        public EditContext ActiveEditContext
        {
            get { return _ActiveEditContext; }
            set
            {
                EditContext oldContext = _ActiveEditContext;
                _ActiveEditContext = value;
                ActiveEditContextChanged?.Invoke(oldContext, value);
            }
        }
    }

    /// <summary>
    /// The pending changes of one page of the device UI, committed or reverted asynchronously.
    /// </summary>
    public class EditContext
    {
        private bool _HasChanges;

        public EditContext(DeviceUiHostViewModelBase deviceUiHostViewModel)
        {
            DeviceUiHostViewModel = deviceUiHostViewModel;
        }

        public event Action Changed;

        public DeviceUiHostViewModelBase DeviceUiHostViewModel { get; private set; }

        public bool HasChanges
        {
            get { return _HasChanges; }
            set
            {
                if (_HasChanges != value)
                {
                    _HasChanges = value;
                    Changed?.Invoke();
                }
            }
        }

        public IAsyncResult BeginCommit(AsyncCallback callback, object state)
        {
            return Settle(callback, state);
        }

        public void EndCommit(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).GetAwaiter().GetResult();
        }

        public IAsyncResult BeginRevert(AsyncCallback callback, object state)
        {
            return Settle(callback, state);
        }

        public void EndRevert(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Ends the pending changes on a worker thread, then runs the callback.
        /// </summary>
        private Task Settle(AsyncCallback callback, object state)
        {
            Task task = Task.Factory.StartNew(s => { HasChanges = false; }, state);
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }
    }
}
