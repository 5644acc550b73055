/*
 * Holds the values a WPF status bar binds to: communication status text and icon, data source,
 * dataset state, device health, user role, and an icon for unsaved edits. The constructor calls
 * UpdateStatusBarInfo, which derives initial values from DtmInfo's state machine, dataset state
 * and user level. It also subscribes to the EditContextManager, so the edits icon follows the
 * active EditContext's Changed event. The public Update methods may be called from any thread. On
 * the dispatcher thread they set properties that raise PropertyChanged; elsewhere they queue
 * themselves with BeginInvoke and return. Raw status keys are mapped to pack-URI icons and to
 * localized strings from the ResourceManager. Dispose detaches the events and clears images and
 * references.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using uDTMBase.Common;
using uDTM.DataTypes;
using uFdiDtm.DeviceUI.Model;
using uFdiDtm.DeviceUI.ViewModel;

namespace DTMTTx200FamilyHART.Ui.ViewModel
{
    public class FdtStatusBarViewModel : ViewModelBase, IDisposable
    {
        #region Private Variables

        /// <summary>
        /// Holds the communication status text. After UpdateCommunicationStatus finishes, it
        /// contains the localized resource text rather than the raw CommunicationStatusConst key,
        /// and this is what the CommunicationInProgress setter tests.
        /// </summary>
        private string _CommunicationStatus;
        private ImageSource _CommStatusIcon;
        private ImageSource _InstanceDataSetState;
        private ImageSource _DatasourceState;
        private string _DataSourceStatus;
        private string _DtmDatasetTooltip;
        private string _User;
        private ImageSource _DeviceHealth;
        private string _DeviceHealthTooltip;
        /// <summary>
        /// Starts as Collapsed. Only the CommunicationInProgress setter changes it, and only while
        /// the bar shows the localized Connected text.
        /// </summary>
        private Visibility _CommunicationInProgress = Visibility.Collapsed;
        private ImageSource _ChangesInDevice;
        private ImageSource _DirectMode;

        private DtmInfo _DtmInfo;
        private Dispatcher _Dispatcher;
        private ResourceManager _Resources;
        private EditContextManager _EditContextManager;
        /// <summary>
        /// The context whose Changed event drives the ChangesInDevice icon. It is kept so it can be
        /// detached on the next switch or in Dispose.
        /// </summary>
        private EditContext _ActiveEditContext;

        #endregion

        #region Properties

        public string CommunicationStatus
        {
            set
            {
                _CommunicationStatus = value;
                OnPropertyChanged("CommunicationStatus");
            }
            get
            {
                return _CommunicationStatus;
            }
        }

        public ImageSource CommStatusIcon
        {
            set
            {
                _CommStatusIcon = value;
                OnPropertyChanged("CommStatusIcon");
            }
            get
            {
                return _CommStatusIcon;
            }
        }

        public ImageSource InstanceDataSetState
        {
            set
            {
                _InstanceDataSetState = value;
                OnPropertyChanged("InstanceDataSetState");
            }
            get
            {
                return _InstanceDataSetState;
            }
        }

        public ImageSource DatasourceState
        {
            set
            {
                _DatasourceState = value;
                OnPropertyChanged("DatasourceState");
            }
            get
            {
                return _DatasourceState;
            }
        }

        public string DataSourceStatus
        {
            set
            {
                _DataSourceStatus = value;
                OnPropertyChanged("DataSourceStatus");
            }
            get
            {
                return _DataSourceStatus;
            }
        }
 
        public string DtmDataSetTooltip
        {
            set
            {
                _DtmDatasetTooltip = value;
                OnPropertyChanged("DtmDataSetTooltip");
            }
            get
            {
                return _DtmDatasetTooltip;
            }
        }

        public string User
        {
            set
            {
                string userLevel = GetUserLevel(value);
                // The getter returns this composed text, not the value that was set. For value
                // "operator" it becomes the Res_UserRole text, then " : {", then the Res_Operator
                // text and a closing brace; the braces are literal characters. _Resources must be
                // set before this setter runs.
                _User = _Resources.GetString("Res_UserRole") + " : " + "{" + userLevel + "}";

                OnPropertyChanged("User");
            }
            get
            {
                return _User;
            }
        }

        public ImageSource DeviceHealth
        {
            set
            {
                _DeviceHealth = value;
                OnPropertyChanged("DeviceHealth");
            }
            get
            {
                return _DeviceHealth;
            }
        }

        public string DeviceHealthTooltip
        {
            set
            {
                _DeviceHealthTooltip = value;
                OnPropertyChanged("DeviceHealthTooltip");
            }
            get
            {
                return _DeviceHealthTooltip;
            }
        }

        /// <remarks>
        /// To avoiding Connected icon sweating ,this Property is created.
        /// </remarks>
        public Visibility CommunicationInProgress
        {
            set
            {
                // Changes are ignored unless the stored status text is the localized Connected
                // text. The comparison is with the field's current text, not with the incoming
                // value.
                if (_CommunicationStatus == _Resources.GetString("Res_Connected"))
                {
                    _CommunicationInProgress = value;
                    OnPropertyChanged("CommunicationInProgress");
                }
            }
            get
            {
                return _CommunicationInProgress;
            }
        }

        public ImageSource ChangesInDevice
        {
            set
            {
                _ChangesInDevice = value;
                OnPropertyChanged("ChangesInDevice");
            }
            get
            {
                return _ChangesInDevice;
            }
        }

        public ImageSource DirectMode
        {
            set
            {
                _DirectMode = value;
                OnPropertyChanged("DirectMode");
            }
            get
            {
                return _DirectMode;
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Creates an instance of  FdtStatusBar
        /// </summary>
        /// <param name="dtmInfo"></param>
        /// <param name="resource"></param>
        /// <param name="dispatcher"></param>
        /// <param name="editContextManager"></param>
        /// <remarks>
        /// The Dispatcher is used so that the ViewModel can be modified from any thread.
        /// The ViewModel itself calls Dispatcher.Invoke to make sure that the modification of properties
        /// is done in the UI thread.
        /// </remarks>
        public FdtStatusBarViewModel(DtmInfo dtmInfo, ResourceManager resource, Dispatcher dispatcher, EditContextManager editContextManager)
        {
            _DtmInfo = dtmInfo;
            _Dispatcher = dispatcher;
            _EditContextManager = editContextManager;
            _Resources = resource;

            // Runs after all fields are set, because it reads _Resources through the User setter
            // and _Dispatcher in each Update method. If the constructor runs off the dispatcher
            // thread, those updates are queued rather than applied at once.
            UpdateStatusBarInfo();            
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Updates the statusBar with the last saved dtminfo.
        /// </summary>
        public void UpdateStatusBarInfo()
        {
            if ((_DtmInfo != null) && (_DtmInfo.UserInfo != null) && (_DtmInfo.UserInfo.FDTUserInformation != null))
            {
                // GetUserLevel matches this text against fixed keys. A level whose string form
                // matches none of them is shown as administrator.
                User = _DtmInfo.UserInfo.FDTUserInformation.UserLevel.ToString();
            }
            // CONNECTING and DISCONNECTING update only the communication status. The data source
            // text and icon keep their earlier values, which are null on the first call.
            switch (_DtmInfo.StateMachine)
            {
                case DTMState.STANDBY:
                case DTMState.CONFIGURED:
                case DTMState.CONFIGURING:
                case DTMState.BACKUPREQUESTED:
                case DTMState.MONITORINGWITHBACKUP:
                case DTMState.DOWNLOADING:
                case DTMState.DATASET:
                    UpdateCommunicationStatus(CommunicationStatusConst.Standby);
                    // The datasource is dataset when StateMachine is STANDBY,CONFIGURED,CONFIGURING,BACKUPREQUESTED, MONITORINGWITHBACKUP, DOWNLOADING and DATASET.
                    UpdateDataSourceState("Dataset");
                    break;
                case DTMState.CONNECTING:
                    UpdateCommunicationStatus(CommunicationStatusConst.Connecting);
                    break;
                case DTMState.DEVICE:
                    UpdateCommunicationStatus(CommunicationStatusConst.Connected);
                    // The datasource is Device when StateMachine is DEVICE.
                    UpdateDataSourceState("Device");
                    break;
                case DTMState.DISCONNECTING:
                    UpdateCommunicationStatus(CommunicationStatusConst.Disconnecting);
                    break;
                default:
                    UpdateCommunicationStatus(CommunicationStatusConst.Standby);
                    UpdateDataSourceState("Dataset");
                    break;
            }
           
            // The dataset icon is cleared only for DtmDataState.AllDataLoaded. Any other state
            // shows the dataset-unequal-device icon.
            UpdateDtmDatasetState(_DtmInfo.DtmDataState);
            // -1 matches no case in UpdateDeviceStatus, so device health starts as the passive
            // diagnosis icon with the Res_NotSupported tooltip.
            UpdateDeviceStatus(-1);

            // Only events raised from here on are seen. A context that is already active when this
            // runs is not attached until the manager next reports a switch.
            if (_EditContextManager != null)
            {
                _EditContextManager.ActiveEditContextChanged += ActiveEditContextChanged;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method invoked, active editcontext changed.
        /// </summary>
        /// <param name="oldContext"></param>
        /// <param name="newContext"></param>
        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            if (oldContext != null)
            {
                // detach from old edit context
                oldContext.Changed -= OnEditContextChanged;
            }

            if (newContext != null)
            {
                // attach to new edit context
                newContext.Changed += OnEditContextChanged;
            }

            // The icon is not refreshed on a switch. It changes only when the new context raises
            // Changed.
            _ActiveEditContext = newContext;
        }

        /// <summary>
        /// Call back function, invoked when the editcontext is changed by device manager.
        /// </summary>
        private void OnEditContextChanged()
        {
            // Null after Dispose, or after the manager reports that no context is active. In
            // either case there is no context to read HasChanges from.
            if (_ActiveEditContext == null)
            {
                return;
            }
            
            // When called off the UI thread, the method re-queues itself. The queued run reads
            // _ActiveEditContext and HasChanges when it executes, not when the event fired.
            if (_Dispatcher.CheckAccess())
            {
                // A null image removes the icon once the context has no pending changes.
                ChangesInDevice = _ActiveEditContext.HasChanges ? new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/value is changed by user.ico")) : null;
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() => OnEditContextChanged()));
            }
        }

        /// <summary>
        /// Update the CommunicationStatus depending on the input string.
        /// </summary>
        /// <param name="status">Holds the status.</param>
        /// <remarks>
        /// Call this method to change the connected, disconnected status .
        /// </remarks>
        public void UpdateCommunicationStatus(string status)
        {
            // Null or empty input leaves every property unchanged.
            if (string.IsNullOrEmpty(status))  return;

            if (_Dispatcher.CheckAccess())
            {
                // This runs before CommunicationStatus is replaced, so the setter's guard tests
                // the previous text. The indicator is collapsed only when the bar was showing
                // Connected, for example when going from Connected to Disconnecting.
                if (!status.Equals(CommunicationStatusConst.Connected)) { CommunicationInProgress = Visibility.Collapsed; }

                // NotConnected is shown as the Disconnected text. The icon lookup below still
                // receives the original key and picks Disconnected.ico.
                CommunicationStatus = (status == CommunicationStatusConst.NotConnected) ? CommunicationStatusConst.Disconnected : status;

                CommStatusIcon = GetCommStatusIcon(status);

                // Each check compares the property's current value, and each assignment raises
                // PropertyChanged. A matched key such as Connecting therefore raises it twice:
                // once with the raw key and once with the Res_Connecting text. A key with no match
                // stays on screen as raw text with the Standby icon.
                if (CommunicationStatus.Equals(CommunicationStatusConst.Connected))
                {
                    CommunicationStatus = _Resources.GetString("Res_Connected");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.Disconnected))
                {
                    CommunicationStatus = _Resources.GetString("Res_Disconnected");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.Aborted))
                {
                    CommunicationStatus = _Resources.GetString("Res_Aborted");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.Disturbed))
                {
                    CommunicationStatus = _Resources.GetString("Res_Disturbed");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.InvalidDevice))
                {
                    CommunicationStatus = _Resources.GetString("Res_InvalidDevice");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.NotConnected))
                {
                    CommunicationStatus = _Resources.GetString("Res_NotConnected");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.Standby))
                {
                    CommunicationStatus = _Resources.GetString("Res_Standby");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.Connecting))
                {
                    CommunicationStatus = _Resources.GetString("Res_Connecting");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.Disconnecting))
                {
                    CommunicationStatus = _Resources.GetString("Res_Disconnecting");
                }
                if (CommunicationStatus.Equals(CommunicationStatusConst.Checking))
                {
                    CommunicationStatus = _Resources.GetString("Res_Checking");
                }
            }
            else
            {
                // Queued through BeginInvoke, so the caller returns before the bar changes.
                // Several queued calls at the same priority apply in the order they were queued.
                _Dispatcher.BeginInvoke(new Action(() => { if (_Dispatcher != null) UpdateCommunicationStatus(status); }));
            }
        }

        /// <summary>
        /// Update the Dtm dataset state depending on the input string.
        /// </summary>
        /// <param name="state">Holds the DTM dataset state.</param>
        /// <remarks>
        /// Call this method to change the dtm dataset state.
        /// </remarks>
        public void UpdateDtmDatasetState(string state)
        {
            if (_Dispatcher.CheckAccess())
            {
                // A null state is not AllDataLoaded, so it shows the icon. Through
                // GetDtmDatasetString it also gets the initial-data tooltip.
                InstanceDataSetState = state == DtmDataState.AllDataLoaded ? null : new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/DataSetUnequalDevice.ico"));
                DtmDataSetTooltip = GetDtmDatasetString(state);
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() => { if (_Dispatcher != null) UpdateDtmDatasetState(state); }));
            }
        }

        /// <summary>
        /// Update the Data source state depending on the input string.
        /// </summary>
        /// <param name="datasourceState">Holds the data source state.</param>
        /// <remarks>
        /// Call this method to change the data source state.
        /// </remarks>
        public void UpdateDataSourceState(string datasourceState)
        {
            if (string.IsNullOrEmpty(datasourceState))  return;

            if (_Dispatcher.CheckAccess())
            {
                // The raw key is shown first, then replaced by resource text if it matches one of
                // the four known keys, all compared case-sensitively. Any other key stays as raw
                // text and leaves the icon unchanged.
                DataSourceStatus = datasourceState;

                if (datasourceState.Equals("Dataset"))
                {
                    DatasourceState = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/database.ico"));
                    DataSourceStatus = _Resources.GetString("Res_DataSet");
                }
                else if (datasourceState.Equals("Datasetlocked"))
                {
                    DatasourceState = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/Locked.ico"));
                    // Reads the state machine at the time of the call. In DEVICE the locked text
                    // is Res_Devicesetlocked, otherwise Res_Datasetlocked; the icon is the same
                    // either way.
                    DataSourceStatus = _DtmInfo.StateMachine == DTMState.DEVICE ? _Resources.GetString("Res_Devicesetlocked") : _Resources.GetString("Res_Datasetlocked");
                }
                else if(datasourceState.Equals("Device"))
                {
                    DatasourceState = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device.ico"));
                    DataSourceStatus = _Resources.GetString("Res_Device");
                }
                else if(datasourceState.Equals("Datasetunlocked"))
                {
                    // Unlocking restores the icon and text that UpdateStatusBarInfo would choose
                    // for the same state: device for DEVICE, dataset otherwise.
                    DatasourceState = _DtmInfo.StateMachine == DTMState.DEVICE ? new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device.ico")) : new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/database.ico"));
                    DataSourceStatus = _DtmInfo.StateMachine == DTMState.DEVICE ? _Resources.GetString("Res_Device") : _Resources.GetString("Res_DataSet");
                }
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() => { if (_Dispatcher != null) UpdateDataSourceState(datasourceState); }));
            }
            
        }

        /// <summary>
        /// Update the device state depending on the input int.
        /// <param name="status">Holds the device status(Good , Failure, etc..,)</param>
        /// </summary>
        /// <remarks>
        /// Call this method to change the device state.
        /// </remarks>
        public void UpdateDeviceStatus(int status)
        {
            if (_Dispatcher.CheckAccess())
            {
                // Codes 0 to 5 each select an icon and a tooltip. Any other value, including the
                // -1 used at start-up, shows the same passive diagnosis icon as code 0, but with
                // Res_NotSupported instead of Res_Intermediate.
                switch (status)
                {
                    //DeviceStatus.Good - 5
                    case 5:
                        DeviceHealth = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device ok.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_Good");
                        break;
                    //DeviceStatus.MaintenanceRequired - 4
                    case 4:
                        DeviceHealth = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device maintenance required.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_MaintenanceRequired");
                        break;
                    //DeviceStatus.OutOfSpecification - 3
                    case 3:
                        DeviceHealth = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device off specification.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_OutofSpecification");
                        break;
                    //DeviceStatus.CheckFunction - 2
                    case 2:
                        DeviceHealth = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device under test.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_FunctionCheck");
                        break;
                    //DeviceStatus.Failure - 1
                    case 1:
                        DeviceHealth = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device failure.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_Failure");
                        break;
                    //DeviceStatus.Intermediate - 0
                    case 0:
                        DeviceHealth = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device diagnosis passiv.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_Intermediate");
                        break;
                    default:
                        DeviceHealth = new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/device diagnosis passiv.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_NotSupported");
                        break;
                }
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() => { if (_Dispatcher != null) UpdateDeviceStatus(status); }));
            }
        }

        /// <summary>
        /// Get the CommStatus Icon depending on the input string.
        /// </summary>
        /// <param name="status">Holds the communication status.</param>
        /// <returns>Return the communication status icon.</returns>
        private ImageSource GetCommStatusIcon(string status) 
        {
            // Disconnected and unknown values have no case here and get the Standby icon below.
            switch (status)
            {
                case CommunicationStatusConst.Connected:
                    return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/Connected.ico"));
                case CommunicationStatusConst.NotConnected:
                    return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/Disconnected.ico"));
                case CommunicationStatusConst.InvalidDevice:
                case CommunicationStatusConst.Disturbed:
                    return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/DisconnectedDisturbed.ico"));
                case CommunicationStatusConst.Aborted:
                    // Disconnected disturbed status icon is displayed when the communication status is Aborted
                    return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/DisconnectedDisturbed.ico"));
                // Checking shares the Connecting icon.
                case CommunicationStatusConst.Checking:
                case CommunicationStatusConst.Connecting:
                    return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/Connecting.ico"));
                case CommunicationStatusConst.Disconnecting:
                    return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/Disconnecting.ico"));
                case CommunicationStatusConst.Standby:
                    return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/Standby.ico"));
            }

            return new BitmapImage(new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;component/Resources/Standby.ico")); 
        }

       
        /// <summary>
        /// Get the string value depending on the input string.
        /// </summary>
        /// <param name="state">Holds the DataInstance State of dtm.</param>
        /// <returns>return the DataInstance state in string format.</returns>
        private string GetDtmDatasetString(string state)
        {
            // Keys are case-sensitive. Null, "default" and any unmatched state all give
            // Res_InitialData.
            switch (state)
            {
                case "default":
                    return _Resources.GetString("Res_InitialData");
                case "validModified":
                    return _Resources.GetString("Res_ValidModified");
                case "invalidModified":
                    return _Resources.GetString("Res_InvalidModified");
                case "allDataLoaded":
                    return _Resources.GetString("Res_AllDataLoaded");
                case "zombie":
                    return _Resources.GetString("Res_Zombie");
                default:
                    return _Resources.GetString("Res_InitialData");
            }
        }

        /// <summary>
        /// Converts the dtm user level to a string compatible with PACTWARE.
        /// </summary>
        /// <param name="value">The dtm user level to convert.</param>
        /// <returns>
        /// A string that describes the user role and is compatible with PACTWARE.
        /// </returns>
        private string GetUserLevel(string value)
        {
            // Only "Administrator" starts with a capital letter. Because matching is
            // case-sensitive, "administrator", null and any unknown level fall to the default and
            // get the same Res_Administrator text.
            switch (value)
            {
                case "planningEngineer":
                    return _Resources.GetString("Res_PlanningEngineer");
                case "operator":
                    return _Resources.GetString("Res_Operator");
                case "observer":
                    return _Resources.GetString("Res_Observer");
                case "maintenance":
                    return _Resources.GetString("Res_Maintenance");
                case "Administrator":
                    return _Resources.GetString("Res_Administrator");
                default:
                    return _Resources.GetString("Res_Administrator");
            }
        }


        #endregion

       
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);

        }

        /// <summary>
        /// Setting the image properties to null raises PropertyChanged for each one, so bound
        /// images clear. The string properties keep their text.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                 if (_EditContextManager != null)
                {
                     _EditContextManager.ActiveEditContextChanged -= ActiveEditContextChanged;
                    _EditContextManager = null;
                }
                if (_ActiveEditContext != null)
                {
                    _ActiveEditContext.Changed -= OnEditContextChanged;
                    _ActiveEditContext = null;
                }
                CommStatusIcon = null;
                ChangesInDevice = null;
                DirectMode = null;
                DeviceHealth = null;
                InstanceDataSetState = null;
                DatasourceState = null;
                _DtmInfo = null;
                // _Dispatcher is null from here on, so no Update method may be called after
                // Dispose; calls queued before it are skipped.
                _Dispatcher = null;
            }
        }

        #endregion        
    }
}
