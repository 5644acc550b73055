using DTMTTx200HART.Ui.ViewModel.Commands;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Threading;
using uFdiDtm.Common;
using uFdiDtm.DataContracts;
using uFdiDtm.DataContracts.PackageInstanceManagement;
using uFdiDtm.DeviceUI;
using uFdiDtm.DeviceUI.ViewModel;
using uDTM.Common;
using uDTMBase.Common;
using System.IO;

namespace DTMTTx200HART.Ui.ViewModel
{
    /// <summary>
    /// This viewmodel is loaded on Device UI host initial launch, commands like apply and revert that will be present in the command bar is created in this ViewModel. 
    /// IdentificationHeaderViewModel, NavigationViewModel are initialized in this viewModel.
    /// Properties like MenuName, DeviceName, Manufacturer name should be intitialized in the constructor.
    /// </summary>
    public class DeviceUiHostViewModel : DeviceUiHostViewModelBase
    {
        #region Constructor
        /// <summary>
        /// Following are the major task done in this constructor:
        /// 1. Initializing all the strings which will be used in the UI
        /// 2. Initializing device identification header of the UI
        /// 3. Initializing the navigation panle of the UI
        /// </summary>
        /// <param name="uiDmsHandler">Service provided by DMS Service Host, using this service different tasks can be accomplished like fetch data </param>
        /// <param name="packageInfo">will contain all the information about the package which is selected by the user</param>
        /// <param name="dtmInfo">will contain the DTM information like DTM language, tempDirectory etc</param>
        /// <param name="dispatcher">ui dispatcher of the ui application</param>        
        /// <param name="rootMenuList">Menu Tree Structure</param>
        /// <param name="log">Log Service exposed by DMS Service Host</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public DeviceUiHostViewModel(IUiDmsHandler uiDmsHandler, PackageInfo packageInfo, DtmInfo dtmInfo, Dispatcher dispatcher, List<EntryPoint> rootMenuList, ILogger log)
            : base(uiDmsHandler, packageInfo, dispatcher, rootMenuList, log)
        {
            // The pinned and unpinned flags are independent, and neither setter updates the other.
            // Unpinned starts as false by default.
            _IsNavigationPinned = true;
            _MenuName = string.Empty;
            _DtmInfo = dtmInfo;
            // LanguageID is cast to an Int32 culture identifier. CultureInfo.GetCultureInfo throws
            // CultureNotFoundException for an identifier it does not know, so the constructor
            // fails before any text is loaded.
            _Resources = GetResourceManager(CultureInfo.GetCultureInfo((Int32)dtmInfo.LanguageID));
            _ApplyText = _Resources.GetString("Res_Apply");
            _CloseText = _Resources.GetString("Res_Close");
            _RevertText = _Resources.GetString("Res_Revert");
            _CancelText = _Resources.GetString("Res_Cancel");
            _IdentificationDescription = _Resources.GetString("Res_Description");
            _IdentificationDeviceName = _Resources.GetString("Res_Device_Name");
            // MenuName is set through the property so that a change notification is raised. The
            // field was only cleared above.
            MenuName = _Resources.GetString("Res_Navigation_Menu");
            IdentificationHeader = new DeviceIdentificationHeaderViewModel()
            {
                DeviceName = _PackageInfo == null ? string.Empty : (_PackageInfo.CatalogItem == null ? string.Empty : _PackageInfo.CatalogItem.GetDeviceName()),
                Description = dtmInfo.Descriptor,
                Vendor = _PackageInfo == null ? string.Empty : (_PackageInfo.CatalogItem == null ? string.Empty : _PackageInfo.CatalogItem.ManufacturerName),
                Version = _PackageInfo == null ? string.Empty : (_PackageInfo.CatalogItem == null ? string.Empty : _PackageInfo.CatalogItem.Version),
                LicenseType = _PackageInfo == null ? 0 : (_PackageInfo.InstanceInfo == null ? 0 : (LicenseType)_PackageInfo.InstanceInfo.LicenseType),
            };
            // Path.Combine keeps the trailing backslash of "Package\", so the plain "{0}{1}"
            // concatenation below builds paths such as
            // AppDataPath\Package\<PackageId>\Resources\Device.ico without a separator between the
            // two parts.
            _PackagePath = Path.Combine(_DtmInfo.AppDataPath, @"Package\");
            // Without a catalog item there is no package folder to look in, and both icons stay
            // unset, as the header above already leaves its texts empty.
            if (packageInfo != null && packageInfo.CatalogItem != null)
            {
                if (File.Exists(string.Format("{0}{1}\\Resources\\Device.ico", _PackagePath, packageInfo.CatalogItem.PackageId)))
                {
                    IdentificationHeader.DeviceIcon = string.Format("{0}{1}\\Resources\\Device.ico", _PackagePath, packageInfo.CatalogItem.PackageId);
                }
                // A PNG manufacturer icon is preferred over a JPG one. If neither file exists,
                // ManufactureIcon is left unset, just as DeviceIcon is when Device.ico is missing.
                if (File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.png", _PackagePath, packageInfo.CatalogItem.PackageId)))
                {
                    IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.png", _PackagePath, packageInfo.CatalogItem.PackageId);
                }
                else if (File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.jpg", _PackagePath, packageInfo.CatalogItem.PackageId)))
                {
                    IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.jpg", _PackagePath, packageInfo.CatalogItem.PackageId);
                }
            }
            // This receives the same language identifier used to choose the resource manager
            // above, so both follow the operator's language.
            Initialize((Int32)_DtmInfo.LanguageID);
            // The status bar gets the same resource manager, so its text is in the same language
            // as the command bar.
            FdtStatusBarViewModel = new FdtStatusBarViewModel(_DtmInfo, _Resources, _Dispatcher, EditContextManager);
        }
        #endregion

        #region Members
        private ICommand _ApplyCommand;
        private ICommand _RevertCommand;
        private DtmInfo _DtmInfo;
        private bool _IsNavigationPinned;
        private bool _IsNavigationUnpinned;
        private string _MenuName;
        private readonly string _RevertText;
        private readonly string _ApplyText;
        private readonly string _CancelText;
        private readonly string _CloseText;
        private ResourceManager _Resources;
        private string _IdentificationDeviceName;
        private string _IdentificationDescription;
        private DeviceIdentificationHeaderViewModel _IdentificationHeader;
        #endregion

        #region Properties
        /// <summary>
        /// Provides Device Identification Header
        /// </summary>
        public DeviceIdentificationHeaderViewModel IdentificationHeader
        {
            // Replacing the header raises a notification so that bound views pick up the new
            // instance.
            get { return _IdentificationHeader; } set { _IdentificationHeader = value; OnPropertyChanged("IdentificationHeader"); }
        }
        private FdtStatusBarViewModel _FdtStatusBarViewModel;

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

        /// <summary>
        /// Provides the navigation menu name
        /// </summary>
        public string MenuName { get { return _MenuName; } set { _MenuName = value; OnPropertyChanged("MenuName"); } }

        /// <summary>
        ///  Provides the revert button text
        /// </summary>
        public string RevertText
        {
            get { return _RevertText; }
        }

        /// <summary>
        /// Provides the apply button text
        /// </summary>
        public string ApplyText
        {
            get { return _ApplyText; }
        }

        /// <summary>
        /// Provides the cancel button text
        /// </summary>
        public string CancelText
        {
            get { return _CancelText; }
        }

        /// <summary>
        /// Provides the close button text
        /// </summary>
        public string CloseText
        {
            get { return _CloseText; }
        }

        /// <summary>
        /// Provides the device name text
        /// </summary>
        public string IdentificationDeviceName
        {
            get { return _IdentificationDeviceName; }
            set { _IdentificationDeviceName = value; OnPropertyChanged("IdentificationDeviceName"); }
        }

        /// <summary>
        /// Provides the description text
        /// </summary>
        public string IdentificationDescription
        {
            get { return _IdentificationDescription; }
            set { _IdentificationDescription = value; OnPropertyChanged("IdentificationDescription"); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method will return a resource manager according to the replied DTM language
        /// </summary>
        /// <param name="culture">Culture of the reply dtm language</param>
        /// <returns></returns>
        private ResourceManager GetResourceManager(CultureInfo culture)
        {
            // Matching is on the exact culture name. A related or neutral culture such as "en-GB"
            // or "de" gets none of these branches and falls through to the English resources.
            if (culture.Name == "en-US")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-EN", typeof(DeviceUiHostViewModel).Assembly);
            }
            else if (culture.Name == "ru-RU")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-RU", typeof(DeviceUiHostViewModel).Assembly);
            }
            else if (culture.Name == "zh-CN")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-ZH", typeof(DeviceUiHostViewModel).Assembly);
            }
            else if (culture.Name == "fr-FR")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-FR", typeof(DeviceUiHostViewModel).Assembly);
            }
            else if (culture.Name == "de-DE")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-DE", typeof(DeviceUiHostViewModel).Assembly);
            }
            else if (culture.Name == "ja-JP")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-JA", typeof(DeviceUiHostViewModel).Assembly);
            }
            else if (culture.Name == "es-ES")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-ES", typeof(DeviceUiHostViewModel).Assembly);
            }
            else if (culture.Name == "it-IT")
            {
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-IT", typeof(DeviceUiHostViewModel).Assembly);
            }
            else
            {
                // Any culture without its own resource set is shown in English.
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-EN", typeof(DeviceUiHostViewModel).Assembly);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Command to revert the change to original value
        /// </summary>
        public ICommand RevertCommnad
        {
            get
            {
                // The command is created on first access, which is normally the first binding.
                // OnDispose sets the field back to null, so reading the property after disposal
                // creates a new instance.
                if (_RevertCommand == null)
                {
                    _RevertCommand = new DTMTTx200HART.Ui.ViewModel.Commands.RevertCommand(_Dispatcher, _EditContextManager, _Log);
                }
                return _RevertCommand;
            }
        }

        /// <summary>
        /// Command to apply the change made to the device
        /// </summary>
        public ICommand ApplyCommnad
        {
            get
            {
                // Apply is created lazily the same way as Revert and shares the same dispatcher,
                // edit context manager and log.
                if (_ApplyCommand == null)
                {
                    _ApplyCommand = new DTMTTx200HART.Ui.ViewModel.Commands.ApplyCommand(_Dispatcher, _EditContextManager, _Log);
                }
                return _ApplyCommand;
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Shows the message box with the settings provided                        
        /// </summary> 
        /// <param name="title">Title of the messagebox</param>
        /// <param name="messageBoxText">text to be shown in the messagebox</param>
        /// <param name="icon">to be shown in the messagebox</param>
        /// <param name="buttons">Button to be shown in the options</param>
        /// <returns>Result of the messagebox</returns>
        public override MessageBoxResult ShowMessageBox(string title, string messageBoxText, MessageBoxImage icon, MessageBoxButton buttons)
        {
            // The message box is shown through the host's dialog service, so the result comes from
            // that service.
            return _UiDmsHandler.ShowUserDialog(title, messageBoxText, icon, buttons);
        }
        /// <summary>
        /// depending on the value of isDisposable, the commands and the status bar of DeviceUiHostViewModel will be disposed
        /// </summary>
        /// <param name="isDisposable">indicates whether the viewmodel should be disposed or not</param>
        protected override void OnDispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The as-cast expects the concrete ApplyCommand, which is the only type the getter
                // assigns to this field.
                if (_ApplyCommand != null)
                {
                    (_ApplyCommand as DTMTTx200HART.Ui.ViewModel.Commands.ApplyCommand).Dispose();
                    _ApplyCommand = null;
                }

                // The as-cast expects the concrete RevertCommand, which is the only type the
                // getter assigns to this field.
                if (_RevertCommand != null)
                {
                    (_RevertCommand as DTMTTx200HART.Ui.ViewModel.Commands.RevertCommand).Dispose();
                    _RevertCommand = null;
                }
                if (FdtStatusBarViewModel != null)
                {
                    FdtStatusBarViewModel.Dispose();
                    // Setting the property rather than the field raises a change notification, so
                    // bindings let go of the disposed status bar.
                    FdtStatusBarViewModel = null;
                }
            }
            // The base cleanup always runs, whatever the flag, and runs after this class has
            // released its own commands and status bar.
            base.OnDispose(isDisposable);
        }
        #endregion
    }
}
