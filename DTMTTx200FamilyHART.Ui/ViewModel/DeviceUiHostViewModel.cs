/*
 * Exposes the localized command texts, the device identification header, the status bar and the
 * Apply and Revert commands for the device UI host. The constructor picks a string table from the
 * DTM's language ID and fills the header from the package's catalog item. It then looks up the
 * device and manufacturer pictures under the DTM's application data folder, runs the base
 * initialization and creates the status bar. The two commands are created on first access and
 * attached to the shared edit context manager. OnDispose releases them and the status bar before
 * handing over to the base class.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using uDTM.Common;
using uDTMBase.Common;
using uFdiDtm.Common;
using uFdiDtm.DataContracts;
using uFdiDtm.DeviceUI;
using uFdiDtm.DeviceUI.ViewModel;
using DTMTTx200FamilyHART.Ui.ViewModel.Commands;

namespace DTMTTx200FamilyHART.Ui.ViewModel
{
    /// <summary>
    /// The view model the device UI host creates on launch: command bar texts and commands,
    /// identification header and status bar.
    /// </summary>
    public class DeviceUiHostViewModel : DeviceUiHostViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Held as ICommand, but the only assignment creates an ApplyCommand, which the cast in
        /// OnDispose relies on.
        /// </summary>
        private ICommand _ApplyCommand;
        private ICommand _RevertCommand;
        private DtmInfo _DtmInfo;
        /// <summary>
        /// The pinned and unpinned flags are independent, and neither setter changes the other.
        /// Pinned starts true and unpinned starts false.
        /// </summary>
        private bool _IsNavigationPinned;
        private bool _IsNavigationUnpinned;
        private string _MenuName;
        /// <summary>
        /// These four texts are set once in the constructor from the string table, so they never
        /// change and raise no notifications.
        /// </summary>
        private readonly string _RevertText;
        private readonly string _ApplyText;
        private readonly string _CancelText;
        private readonly string _CloseText;
        private ResourceManager _Resources;
        private string _IdentificationDeviceName;
        private string _IdentificationDescription;
        private DeviceIdentificationHeaderViewModel _IdentificationHeader;
        private FdtStatusBarViewModel _FdtStatusBarViewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Loads the texts in the host's language, fills the identification header and creates the
        /// status bar.
        /// </summary>
        public DeviceUiHostViewModel(IUiDmsHandler uiDmsHandler, PackageInfo packageInfo, DtmInfo dtmInfo, Dispatcher dispatcher, List<EntryPoint> rootMenuList, ILogger log)
            : base(uiDmsHandler, packageInfo, dispatcher, rootMenuList, log)
        {
            _IsNavigationPinned = true;
            _DtmInfo = dtmInfo;
            // dtmInfo must be non-null. Its LanguageID is read as a Windows culture identifier,
            // and an identifier unknown to .NET makes GetCultureInfo throw before anything else is
            // set.
            _Resources = GetResourceManager(CultureInfo.GetCultureInfo((int)dtmInfo.LanguageID));
            _ApplyText = _Resources.GetString("Res_Apply");
            _CloseText = _Resources.GetString("Res_Close");
            _RevertText = _Resources.GetString("Res_Revert");
            _CancelText = _Resources.GetString("Res_Cancel");
            // These are label texts, separate from the header's values filled in below.
            _IdentificationDescription = _Resources.GetString("Res_Description");
            _IdentificationDeviceName = _Resources.GetString("Res_Device_Name");
            MenuName = _Resources.GetString("Res_Navigation_Menu");

            // With no package info or no catalog item, the header gets an empty name, vendor and
            // version, and no pictures are looked up.
            CatalogItem catalogItem = _PackageInfo == null ? null : _PackageInfo.CatalogItem;
            // Missing instance info gives LicenseType the enum's zero value.
            IdentificationHeader = new DeviceIdentificationHeaderViewModel
            {
                DeviceName = catalogItem == null ? string.Empty : catalogItem.GetDeviceName(),
                Description = dtmInfo.Descriptor,
                Vendor = catalogItem == null ? string.Empty : catalogItem.ManufacturerName,
                Version = catalogItem == null ? string.Empty : catalogItem.Version,
                LicenseType = (_PackageInfo == null || _PackageInfo.InstanceInfo == null) ? 0 : _PackageInfo.InstanceInfo.LicenseType,
            };

            // The trailing backslash lets string.Format join the folder and the package id directly.
            _PackagePath = Path.Combine(_DtmInfo.AppDataPath, @"Package\");
            if (catalogItem != null)
            {
                // For example, AppDataPath "D:\Dtm" and PackageId "p1" give
                // "D:\Dtm\Package\p1\Resources\", and the file names are appended to that.
                string resourcePath = string.Format("{0}{1}\\Resources\\", _PackagePath, catalogItem.PackageId);
                // The icon path is set only when the file exists, so a missing file leaves
                // DeviceIcon at its default.
                if (File.Exists(resourcePath + "Device.ico"))
                {
                    IdentificationHeader.DeviceIcon = resourcePath + "Device.ico";
                }
                // PNG wins over JPG; with neither, ManufactureIcon is left unset.
                if (File.Exists(resourcePath + "Manufacturer.png"))
                {
                    IdentificationHeader.ManufactureIcon = resourcePath + "Manufacturer.png";
                }
                else if (File.Exists(resourcePath + "Manufacturer.jpg"))
                {
                    IdentificationHeader.ManufactureIcon = resourcePath + "Manufacturer.jpg";
                }
            }

            // This runs after the header is built and before the status bar is created. The status
            // bar gets the same string table and dispatcher, so its texts follow the same
            // language.
            Initialize((int)_DtmInfo.LanguageID);
            FdtStatusBarViewModel = new FdtStatusBarViewModel(_DtmInfo, _Resources, _Dispatcher, EditContextManager);
        }

        #endregion

        #region Properties

        public DeviceIdentificationHeaderViewModel IdentificationHeader
        {
            get { return _IdentificationHeader; }
            set { _IdentificationHeader = value; OnPropertyChanged("IdentificationHeader"); }
        }

        public FdtStatusBarViewModel FdtStatusBarViewModel
        {
            get { return _FdtStatusBarViewModel; }
            set { _FdtStatusBarViewModel = value; OnPropertyChanged("FdtStatusBarViewModel"); }
        }

        public bool IsNavigationPinned
        {
            get { return _IsNavigationPinned; }
            set { _IsNavigationPinned = value; OnPropertyChanged("IsNavigationPinned"); }
        }

        public bool IsNavigationUnpinned
        {
            get { return _IsNavigationUnpinned; }
            set { _IsNavigationUnpinned = value; OnPropertyChanged("IsNavigationUnpinned"); }
        }

        public string MenuName
        {
            get { return _MenuName; }
            set { _MenuName = value; OnPropertyChanged("MenuName"); }
        }

        public string RevertText { get { return _RevertText; } }
        public string ApplyText { get { return _ApplyText; } }
        public string CancelText { get { return _CancelText; } }
        public string CloseText { get { return _CloseText; } }

        public string IdentificationDeviceName
        {
            get { return _IdentificationDeviceName; }
            set { _IdentificationDeviceName = value; OnPropertyChanged("IdentificationDeviceName"); }
        }

        public string IdentificationDescription
        {
            get { return _IdentificationDescription; }
            set { _IdentificationDescription = value; OnPropertyChanged("IdentificationDescription"); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Reverts the active edit context's changes; created on first access.
        /// </summary>
        public ICommand RevertCommnad
        {
            // The command subscribes to the edit context manager as it is created, so the first
            // access needs that manager to be non-null. Later reads return the same instance until
            // OnDispose clears it.
            get { return _RevertCommand ?? (_RevertCommand = new RevertCommand(_Dispatcher, _EditContextManager, _Log)); }
        }

        /// <summary>
        /// Applies the active edit context's changes; created on first access.
        /// </summary>
        public ICommand ApplyCommnad
        {
            // As with Revert, the first access subscribes the new command to the edit context
            // manager.
            get { return _ApplyCommand ?? (_ApplyCommand = new ApplyCommand(_Dispatcher, _EditContextManager, _Log)); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the message box through the host's dialog service.
        /// </summary>
        public override MessageBoxResult ShowMessageBox(string title, string messageBoxText, MessageBoxImage icon, MessageBoxButton buttons)
        {
            // Returns whichever result the dialog handler reports.
            return _UiDmsHandler.ShowUserDialog(title, messageBoxText, icon, buttons);
        }

        /// <summary>
        /// Releases the commands and the status bar, then the base.
        /// </summary>
        protected override void OnDispose(bool isDisposable)
        {
            // Disposing each command detaches it from the edit context manager and its active
            // context before the base class is disposed.
            if (isDisposable)
            {
                if (_ApplyCommand != null)
                {
                    ((ApplyCommand)_ApplyCommand).Dispose();
                    _ApplyCommand = null;
                }
                if (_RevertCommand != null)
                {
                    ((RevertCommand)_RevertCommand).Dispose();
                    _RevertCommand = null;
                }
                // Setting the property to null also raises PropertyChanged for it.
                if (FdtStatusBarViewModel != null)
                {
                    FdtStatusBarViewModel.Dispose();
                    FdtStatusBarViewModel = null;
                }
            }
            // This runs whether or not isDisposable is true.
            base.OnDispose(isDisposable);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gives the string table of the culture; any culture without its own table gets English.
        /// </summary>
        private ResourceManager GetResourceManager(CultureInfo culture)
        {
            // Only the exact names listed have their own tables. "en-US" and every other name,
            // such as "de-AT", take the English default.
            switch (culture.Name)
            {
                case "ru-RU":
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-RU", typeof(DeviceUiHostViewModel).Assembly);
                case "zh-CN":
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-ZH", typeof(DeviceUiHostViewModel).Assembly);
                case "fr-FR":
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-FR", typeof(DeviceUiHostViewModel).Assembly);
                case "de-DE":
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-DE", typeof(DeviceUiHostViewModel).Assembly);
                case "ja-JP":
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-JA", typeof(DeviceUiHostViewModel).Assembly);
                case "es-ES":
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-ES", typeof(DeviceUiHostViewModel).Assembly);
                case "it-IT":
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-IT", typeof(DeviceUiHostViewModel).Assembly);
                default:
                    return new ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-EN", typeof(DeviceUiHostViewModel).Assembly);
            }
        }

        #endregion
    }
}
