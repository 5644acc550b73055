/*
 * Backs a status bar that shows the DTM's user role, communication state, data source, dataset
 * state, device health and whether the active edit context holds unsaved changes, each as bindable
 * text or icons. The constructor stores the DtmInfo, resource manager, dispatcher and edit-context
 * manager. It then calls UpdateStatusBarInfo, which fills the fields from the DtmInfo state and
 * subscribes to context switches. The four Update methods may be called from any thread: off the
 * dispatcher thread they queue themselves with BeginInvoke and return, and on it they set
 * properties whose setters raise PropertyChanged. Text comes from the ResourceManager by key and
 * icons from pack URIs into this assembly's Resources folder.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Media;
using System.Resources;
using uFdiDtm.DeviceUI.Model;
using uFdiDtm.DeviceUI.ViewModel;

using uDTM.DataTypes;
using uDTMBase.Common;

namespace DTMTTx200HART.Ui.ViewModel
{
    /// <summary>
    /// ViewModel for FdtStatusBar
    /// </summary>
    public class FdtStatusBarViewModel : ViewModelBase, IDisposable
    {
        #region Private Members

        /// <summary>
        /// Source of the user level, state-machine state and dataset state read by
        /// UpdateStatusBarInfo and UpdateDataSourceState. Dispose sets it to null.
        /// </summary>
        private DtmInfo _DtmInfo = null;
        /// <summary>
        /// Starts Collapsed and can change only through the CommunicationInProgress setter's
        /// connected-status guard.
        /// </summary>
        private Visibility _CommunicationInProgress = Visibility.Collapsed;        
        /// <summary>
        /// Thread that owns the bound view. Every Update method compares against it with
        /// CheckAccess before touching any property.
        /// </summary>
        private Dispatcher _Dispatcher = null;
        private EditContextManager _EditContextManager = null;
        /// <summary>
        /// The context whose Changed event drives the ChangesInDevice icon, kept so that Dispose
        /// can unsubscribe from it.
        /// </summary>
        private EditContext _ActiveEditContext = null;
        /// <summary>
        /// Looks up every displayed label by key. ResourceManager.GetString returns null for a
        /// missing key.
        /// </summary>
        private ResourceManager _Resources = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the communication status.
        /// </summary>
        /// <value>
        /// The communication status.
        /// </value>
        public string CommunicationStatus
        {
            get
            {
                return _CommunicationStatus;
            }
            // Like every setter here, it stores the value unconditionally and raises
            // PropertyChanged even when the value is unchanged, so each repeated update notifies
            // the view again.
            set
            {
                // Holds a raw constant only briefly when set by UpdateCommunicationStatus, which
                // first stores the constant and then overwrites it with localized text, raising
                // PropertyChanged twice.
                this._CommunicationStatus = value;
                OnPropertyChanged("CommunicationStatus");
            }
        }
        /// <summary>
        /// Gets or sets the comm status icon.
        /// </summary>
        /// <value>
        /// The comm status icon.
        /// </value>
        public ImageSource CommStatusIcon
        {
            get
            {
                return this._CommStatusIcon;
            }
            set
            {
                this._CommStatusIcon = value;

                OnPropertyChanged("CommStatusIcon");
            }
        }
        /// <summary>
        /// Gets or sets the state of the instance data set.
        /// </summary>
        /// <value>
        /// The state of the instance data set.
        /// </value>
        public ImageSource InstanceDataSetState
        {
            get
            {
                return this._InstanceDataSetState;
            }
            set
            {
                this._InstanceDataSetState = value;

                OnPropertyChanged("InstanceDataSetState");
            }
        }
        /// <summary>
        /// Gets or sets the state of the datasource.
        /// </summary>
        /// <value>
        /// The state of the datasource.
        /// </value>
        public ImageSource DatasourceState
        {
            get
            {
                return this._DatasourceState;
            }
            set
            {
                this._DatasourceState = value;

                OnPropertyChanged("DatasourceState");
            }
        }
        /// <summary>
        /// Gets or sets the data source status.
        /// </summary>
        /// <value>
        /// The data source status.
        /// </value>
        public string DataSourceStatus
        {
            get
            {
                return _DataSourceStatus;
            }
            set
            {
                this._DataSourceStatus = value;

                OnPropertyChanged("DataSourceStatus");
            }
        }
        /// <summary>
        /// Gets or sets the data set tooltip.
        /// </summary>
        /// <value>
        /// The data set tooltip.
        /// </value>
        public string DtmDataSetTooltip
        {
            get
            {
                return this._DtmDatasetTooltip;
            }
            set
            {
                this._DtmDatasetTooltip = value;

                OnPropertyChanged("DtmDataSetTooltip");
            }
        }
        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public string User
        {
            get
            {
                return this._User;
            }
            // The value passed in is not stored. It is mapped through GetUserLevel and wrapped, so
            // setting "operator" stores the Res_UserRole text, then " : {", the Res_Operator text
            // and "}". Reading User back never returns the raw level.
            set
            {
                string userLevel = GetUserLevel(value);
                // The braces are literal characters around the level text, not a format
                // placeholder, because the string is joined with + rather than string.Format.
                _User = _Resources.GetString("Res_UserRole") + " : " + "{" + userLevel + "}";
                OnPropertyChanged("User");
            }
        }
        /// <summary>
        /// Gets or sets the device health.
        /// </summary>
        /// <value>
        /// The device health.
        /// </value>
        public ImageSource DeviceHealth
        {
            get
            {
                return this._DeviceHealth;
            }
            set
            {
                this._DeviceHealth = value;

                OnPropertyChanged("DeviceHealth");
            }
        }
        /// <summary>
        /// Gets or sets the device health tooltip.
        /// </summary>
        /// <value>
        /// The device health tooltip.
        /// </value>
        public string DeviceHealthTooltip
        {
            get
            {
                return this._DeviceHealthTooltip;
            }
            set
            {
                this._DeviceHealthTooltip = value;

                OnPropertyChanged("DeviceHealthTooltip");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [communication in progress].
        /// </summary>       
        public Visibility CommunicationInProgress
        {
            get
            {
                return this._CommunicationInProgress;
            }
            set
            {
                // Changes are ignored unless the stored status is the localized Res_Connected
                // text that UpdateCommunicationStatus leaves for a connected link.
                if (_CommunicationStatus == _Resources.GetString("Res_Connected"))
                {
                    this._CommunicationInProgress = value;

                    OnPropertyChanged("CommunicationInProgress");
                }
            }

        }
        /// <summary>
        /// Gets or sets the changes in device.
        /// </summary>
        /// <value>
        /// The changes in device.
        /// </value>
        public ImageSource ChangesInDevice
        {
            get
            {
                return this._ChangesInDevice;
            }
            set
            {
                this._ChangesInDevice = value;

                OnPropertyChanged("ChangesInDevice");
            }
        }
        /// <summary>
        /// Gets or sets the direct mode.
        /// </summary>
        /// <value>
        /// The direct mode.
        /// </value>
        public ImageSource DirectMode
        {
            get
            {
                return _DirectMode;
            }
            set
            {
                this._DirectMode = value;

                OnPropertyChanged("DirectMode");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="FdtStatusBarViewModel" /> class.
        /// </summary>
        public FdtStatusBarViewModel(DtmInfo dtmInfo, ResourceManager resource,
            Dispatcher dispatcher, EditContextManager editContextManager)
        {
            // None of the arguments is checked here. UpdateStatusBarInfo runs at once and
            // dereferences dtmInfo, dispatcher and resource, so all three must be non-null for
            // construction to succeed.
            _DtmInfo = dtmInfo;
            _Dispatcher = dispatcher;
            _EditContextManager = editContextManager;
            _Resources = resource;

            UpdateStatusBarInfo();

        }

        /// <summary>
        /// Update the status details.
        /// </summary>
        public void UpdateStatusBarInfo()
        {
            // The user line is refreshed only when the whole chain is present. Otherwise User
            // keeps its earlier value, which is null on first construction.
            if ((_DtmInfo != null) && (_DtmInfo.UserInfo != null) && (_DtmInfo.UserInfo.FDTUserInformation != null))
            {
                // The level's ToString text must match one of GetUserLevel's case-sensitive
                // labels. Any other text is shown as Administrator.
                User = _DtmInfo.UserInfo.FDTUserInformation.UserLevel.ToString();
            }

            // Unlike the check above, this switch requires _DtmInfo to be non-null. States before
            // Connecting show Standby with the dataset source. Connecting and Disconnecting update
            // only the communication status and leave the data source as last shown.
            switch (this._DtmInfo.StateMachine)
            {
                case DTMState.Null:
                case DTMState.Initializing:
                case DTMState.Initialized:
                case DTMState.Checked:
                case DTMState.CommPlugged:
                case DTMState.Parameterizing:
                case DTMState.Parameterized:
                    {
                        UpdateCommunicationStatus(CommunicationStatusConst.Standby);
                        UpdateDataSourceState("Dataset");
                        break;
                    }
                case DTMState.Connecting:
                    {
                        UpdateCommunicationStatus(CommunicationStatusConst.Connecting);
                        break;
                    }
                // Connected is the only state that switches the data source display to Device.
                case DTMState.Connected:
                    {
                        UpdateCommunicationStatus(CommunicationStatusConst.Connected);
                        UpdateDataSourceState("Device");
                        break;
                    }
                case DTMState.Disconnecting:
                    {
                        UpdateCommunicationStatus(CommunicationStatusConst.Disconnecting);
                        break;
                    }
                // States not listed get the same display as the pre-connection states.
                default:
                    {
                        UpdateCommunicationStatus(CommunicationStatusConst.Standby);
                        UpdateDataSourceState("Dataset");
                        break;
                    }
            }

            // Dataset and device health are refreshed after the communication status whichever
            // state-machine branch was taken.
            UpdateDtmDatasetState(_DtmInfo.DtmDataState);

            // -1 matches no case in UpdateDeviceStatus, so health starts as the passive icon with
            // the Res_NotSupported tooltip until a real status is pushed.
            UpdateDeviceStatus(-1);

            if (_EditContextManager != null)
            {
                // The subscription is made last. A context that is already active when this runs
                // is not picked up until the manager next raises ActiveEditContextChanged.
                _EditContextManager.ActiveEditContextChanged += new Action<EditContext, EditContext>(ActiveEditContextChanged);
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Moves the Changed subscription from the outgoing to the incoming context so that only
        /// one context drives the changes icon. The icon is not refreshed here, so after a switch
        /// it keeps its last state until the new context raises Changed.
        /// </summary>
        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            if (oldContext != null)
            {
                oldContext.Changed -= new Action(OnEditContextChanged);
            }

            if (newContext != null)
            {
                newContext.Changed += new Action(OnEditContextChanged);
            }

            // A null newContext leaves no stored context, and OnEditContextChanged then returns
            // early.
            this._ActiveEditContext = newContext;
        }

        private void OnEditContextChanged()
        {
            if (this._ActiveEditContext == null)
            {
                return;
            }

            // Off the UI thread the handler queues itself and returns, so HasChanges is read later
            // on the dispatcher thread. By then _ActiveEditContext may be another context or null,
            // which the check above handles on re-entry.
            if (_Dispatcher.CheckAccess() == true)
            {
                if (_ActiveEditContext.HasChanges == true)
                {
                    // A new BitmapImage is built on every change notification. When HasChanges is
                    // false the icon is cleared by setting null.
                    ChangesInDevice = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/value is changed by user.ico"));
                }
                else
                {
                    ChangesInDevice = null;
                }
            }
            else
            {
                // BeginInvoke takes a Delegate, so the anonymous method is cast to InvokeDelegate
                // to give it a concrete delegate type.
                _Dispatcher.BeginInvoke((InvokeDelegate)delegate ()
                {
                    OnEditContextChanged();
                });
            }
        }
        #endregion

        #region Update Methods

        /// <summary>
        /// Update the communication status and its icon.
        /// </summary>
        /// <param name="status">communication status</param>
        public void UpdateCommunicationStatus(string status)
        {
            // A null or empty status is ignored, and both text and icon keep their current values.
            if (string.IsNullOrEmpty(status))
            {
                return;
            }

            if (_Dispatcher.CheckAccess() == true)
            {
                // This runs before CommunicationStatus is overwritten. That order matters because
                // the CommunicationInProgress setter accepts a value only while the stored status
                // is the localized connected text. Going from Connected to Disconnecting, the old
                // text is still present and Collapsed is accepted, but after the overwrite it
                // would be ignored.
                if (status != CommunicationStatusConst.Connected)
                {
                    CommunicationInProgress = Visibility.Collapsed;
                }

                // NotConnected is stored as Disconnected and so shown with the Res_Disconnected
                // text, while the icon below uses the original status and shows Disconnected.ico.
                // Passing Disconnected itself gives the same text but the Standby icon, since
                // GetCommStatusIcon has no Disconnected case.
                CommunicationStatus = (status == CommunicationStatusConst.NotConnected) ? CommunicationStatusConst.Disconnected : status;
                CommStatusIcon = GetCommStatusIcon(status);

                // Each comparison runs against the value just stored, so a known constant such as
                // Checking is replaced by its resource text (Res_Checking). A status matching none
                // of them, say "Idle", is displayed as given, with the Standby icon.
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
                // The status is captured by the closure and queued asynchronously, so the caller
                // returns before the bar changes. Calls queued at the same priority are applied in
                // the order they were queued.
                _Dispatcher.BeginInvoke((InvokeDelegate)delegate ()
                {
                    if (_Dispatcher != null) UpdateCommunicationStatus(status);
                });
            }
        }

        /// <summary>
        /// Update the dtm dataset state icon and tooltip.
        /// </summary>
        /// <param name="state">dataset state</param>
        public void UpdateDtmDatasetState(string state)
        {
            // Unlike the other Update methods, there is no empty check, so null and empty states
            // are processed as well.
            if (_Dispatcher.CheckAccess() == true)
            {
                // Only DtmDataState.AllDataLoaded clears the icon. Every other value, null
                // included, shows DataSetUnequalDevice.ico.
                if (state != DtmDataState.AllDataLoaded)
                {
                    InstanceDataSetState = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/DataSetUnequalDevice.ico"));
                }
                else
                {
                    InstanceDataSetState = null;
                }

                // A null state reaches the default case of GetDtmDatasetString and shows the
                // Res_InitialData tooltip.
                DtmDataSetTooltip = GetDtmDatasetString(state);
            }
            else
            {
                _Dispatcher.BeginInvoke((InvokeDelegate)delegate ()
                {
                    if (_Dispatcher != null) UpdateDtmDatasetState(state);
                });
            }
        }

        /// <summary>
        /// Update the data source icon and status.
        /// </summary>
        /// <param name="datasourceState">data source state</param>
        public void UpdateDataSourceState(string datasourceState)
        {
            if (string.IsNullOrEmpty(datasourceState))
            {
                return;
            }

            if (_Dispatcher.CheckAccess() == true)
            {
                // The raw argument is stored first and then replaced by resource text for the four
                // recognised values. Any other string, such as "Offline", is shown verbatim and
                // DatasourceState keeps its previous icon.
                DataSourceStatus = datasourceState;

                // Matching is exact and case-sensitive, so "dataset" takes the unrecognised path.
                if (datasourceState.Equals("Dataset"))
                {
                    // Each branch builds a new BitmapImage from a pack URI into this assembly, so
                    // the ico file has to be embedded as a resource at exactly that path.
                    DatasourceState = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/database.ico"));
                    DataSourceStatus = _Resources.GetString("Res_DataSet");
                }
                else if (datasourceState.Equals("Datasetlocked"))
                {
                    DatasourceState = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/Locked.ico"));
                    // Both locked texts share Locked.ico. The wording depends on whether the state
                    // machine is Connected at the moment of the call.
                    if (_DtmInfo.StateMachine == DTMState.Connected)
                    {
                        DataSourceStatus = _Resources.GetString("Res_Devicesetlocked");
                    }
                    else
                    {
                        DataSourceStatus = _Resources.GetString("Res_Datasetlocked");
                    }
                }
                else if (datasourceState.Equals("Device"))
                {
                    DatasourceState = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device.ico"));
                    DataSourceStatus = _Resources.GetString("Res_Device");
                }
                else if (datasourceState.Equals("Datasetunlocked"))
                {
                    // Unlocking gives the same icon and text that UpdateStatusBarInfo would
                    // choose: Device when Connected, Dataset otherwise.
                    if (_DtmInfo.StateMachine == DTMState.Connected)
                    {
                        DatasourceState = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device.ico"));
                        DataSourceStatus = _Resources.GetString("Res_Device");
                    }
                    else
                    {
                        DatasourceState = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/database.ico"));
                        DataSourceStatus = _Resources.GetString("Res_DataSet");
                    }
                }
            }
            else
            {
                _Dispatcher.BeginInvoke((InvokeDelegate)delegate ()
                {
                    if (_Dispatcher != null) UpdateDataSourceState(datasourceState);
                });
            }
        }

        /// <summary>
        /// Update the device health icon and tooltip.
        /// </summary>
        /// <param name="status">device health status</param>
        public void UpdateDeviceStatus(int status)
        {
            if (_Dispatcher.CheckAccess() == true)
            {
                // Values 0 to 5 each select an icon and tooltip. Case 0 and the default share the
                // passive diagnosis icon and differ only in the tooltip, Res_Intermediate versus
                // Res_NotSupported.
                switch (status)
                {
                    case 0:
                        DeviceHealth = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device diagnosis passiv.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_Intermediate");
                        break;
                    case 1:
                        DeviceHealth = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device failure.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_Failure");
                        break;
                    case 2:
                        DeviceHealth = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device under test.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_FunctionCheck");
                        break;
                    case 3:
                        DeviceHealth = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device off specification.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_OutofSpecification");
                        break;
                    case 4:
                        DeviceHealth = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device maintenance required.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_MaintenanceRequired");
                        break;
                    case 5:
                        DeviceHealth = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device ok.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_Good");
                        break;
                    default:
                        DeviceHealth = new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/device diagnosis passiv.ico"));
                        DeviceHealthTooltip = _Resources.GetString("Res_NotSupported");
                        break;
                }
            }
            else
            {
                _Dispatcher.BeginInvoke((InvokeDelegate)delegate ()
                {
                    if (_Dispatcher != null) UpdateDeviceStatus(status);
                });
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Get the icon based on the communication state of the dtm.
        /// </summary>
        /// <param name="status">communication state</param>
        /// <returns>image source</returns>
        private ImageSource GetCommStatusIcon(string status)
        {
            // Any unknown status falls to the Standby icon.
            switch (status)
            {
                case CommunicationStatusConst.Connected:
                    return new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/Connected.ico"));
                case CommunicationStatusConst.NotConnected:
                    return new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/Disconnected.ico"));
                case CommunicationStatusConst.InvalidDevice:
                case CommunicationStatusConst.Aborted:
                case CommunicationStatusConst.Disturbed:
                    // InvalidDevice, Aborted and Disturbed share one icon and are told apart only
                    // by the localized status text.
                    return new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/DisconnectedDisturbed.ico"));
                case CommunicationStatusConst.Checking:
                // Checking and Connecting share the Connecting icon.
                case CommunicationStatusConst.Connecting:
                    return new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/Connecting.ico"));
                case CommunicationStatusConst.Disconnecting:
                    return new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/Disconnecting.ico"));
                case CommunicationStatusConst.Standby:
                    return new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/Standby.ico"));
                default:
                    return new BitmapImage(new Uri(@"pack://application:,,,/DTMTTx200HART.Ui;component/Resources/Standby.ico"));
            }
        }

        /// <summary>
        /// Get the dataset state tooltip.
        /// </summary>
        /// <param name="state">dataset state</param>
        /// <returns></returns>
        private string GetDtmDatasetString(string state)
        {
            // Matching is case-sensitive on the exact labels. An unknown label and "default" both
            // yield Res_InitialData.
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
        /// Describes the extent of rights that a user has within a complete system.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>user level</returns>
        private string GetUserLevel(string value)
        {
            // Labels are matched case-sensitively and only "Administrator" is capitalised. For
            // example, "Operator" or "administrator" falls to the default and shows as
            // Administrator too.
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

        #region Dispose

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose all the resources / Unsubscribe the events
        /// </summary>
        /// <param name="isDisposable">true value of IDisposable</param>
        private void Dispose(bool isDisposable)
        {
            // Clearing the images raises PropertyChanged so bound views release them; _Dispatcher
            // is cleared last, so any update method called after Dispose throws, and calls queued
            // before it are skipped.
            if (isDisposable == true)
            {
                // The manager subscription is removed first so that no further context switch can
                // re-subscribe this instance while the active context is being released.
                if (_EditContextManager != null)
                {
                    _EditContextManager.ActiveEditContextChanged -= new Action<EditContext, EditContext>(ActiveEditContextChanged);
                    _EditContextManager = null;
                }

                if (_ActiveEditContext != null)
                {
                    _ActiveEditContext.Changed -= new Action(OnEditContextChanged);
                    _ActiveEditContext = null;
                }

                CommStatusIcon = null;
                ChangesInDevice = null;
                DirectMode = null;
                DeviceHealth = null;
                InstanceDataSetState = null;
                DatasourceState = null;
                _DtmInfo = null;
                _Dispatcher = null;
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Backing fields start null and are filled by the Update methods. DirectMode has no
        /// updater in this class and changes only through its own setter.
        /// </summary>
        private string _CommunicationStatus = null;
        private ImageSource _CommStatusIcon = null;
        private ImageSource _InstanceDataSetState = null;
        private ImageSource _DatasourceState = null;
        private string _DataSourceStatus = null;
        private string _DtmDatasetTooltip = null;
        private string _User = null;
        private ImageSource _DeviceHealth = null;
        private string _DeviceHealthTooltip = null;
        private ImageSource _ChangesInDevice = null;
        private ImageSource _DirectMode = null;
        #endregion
    }

    #region CommunicationStatus Constants

    /// <summary>
    /// UI State constants
    /// </summary>
    public class CommunicationStatusConst
    {
        /// <summary>
        /// Constant used to indicate connected state
        /// </summary>
        public const string Connected = "Connected";
        /// <summary>
        /// Constant used to indicate not connected state
        /// </summary>
        public const string Disconnected = "Disconnected";
        /// <summary>
        /// Constant used to indicate notconnected state
        /// </summary>
        public const string NotConnected = "NotConnected";
        /// <summary>
        /// Constant used to indicate Disturbed state
        /// </summary>
        public const string Disturbed = "Disturbed";
        /// <summary>
        /// Constant used to indicate standby state
        /// </summary>
        public const string Standby = "Standby";
        /// <summary>
        /// Constant used to indicate Aborted state
        /// </summary>
        public const string Aborted = "Aborted";
        /// <summary>
        /// Constant used to indicate InvalidDevice state
        /// </summary>
        public const string InvalidDevice = "InvalidDevice";
        /// <summary>
        /// Constant used to indicate connecting state
        /// </summary>
        public const string Connecting = "Connecting";
        /// <summary>
        /// Constant used to indicate checking state
        /// </summary>
        public const string Checking = "Checking";
        /// <summary>
        /// Constant used to indicate disconnecting state
        /// </summary>
        public const string Disconnecting = "Disconnecting";
    }

    #endregion

    #region Device Health Constants

    /// <summary>
    /// Device Health Constants
    /// </summary>
    public class DeviceHealthConst
    {
        /// <summary>
        /// Constant used to indicate device health failure
        /// </summary>
        public const string Failure = "Failure";
        /// <summary>
        /// Constant used to indicate device health checkfunction
        /// </summary>
        public const string Checkfunction = "Check function";
        /// <summary>
        /// Constant used to indicate device health OutofSpecification
        /// </summary>
        public const string Outofspecification = "Out of specification";
        /// <summary>
        /// Constant used to indicate device health Maintenancerequired
        /// </summary>
        public const string Maintenancerequired = "Maintenance required";
        /// <summary>
        /// Constant used to indicate device health Diagnosisactive
        /// </summary>
        public const string Diagnosisactive = "Diagnosis active";
        /// <summary>
        /// Constant used to indicate device health Good
        /// </summary>
        public const string Good = "Good";
    }
    #endregion
}
