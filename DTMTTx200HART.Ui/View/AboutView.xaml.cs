/*
 * Shows an About panel with DTM and device details inside a device UI host. The constructor picks
 * a string resource set from the DTM's language id and reads the package instance info from the
 * connector. It then merges a theme dictionary, makes the control its own DataContext, looks for a
 * device image, builds the XAML and fills in labels and values. If the package info is empty or
 * cannot be deserialized, the constructor logs and returns before InitializeComponent, so the
 * control gets no XAML content, and exceptions raised inside its try block are logged rather than
 * thrown. OnCancel raises the Close event, the help button opens a PDF manual if one exists, and
 * Dispose clears the device image and drops held references.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using uDTM.Common;
using uDTMBase.Common;
using uDTM.Core2;
using uFdiDtm.Common;
using uFdiDtm.DeviceUI;
using uFdiDtm.DeviceUI.ViewModel;
using System.Text;
using DTMTTx200HART.Ui.ViewModel;

namespace DTMTTx200HART.Ui.View
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : UserControl, IDeviceUIView, IDisposable, INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// Created in OnLoadDeviceDetail when dtmInfo is not null, and holds the header's name,
        /// description, icons and license type for binding.
        /// </summary>
        private DeviceIdentificationHeaderViewModel _IdentificationHeader;

        protected IUDtmUIConnector2 _UDTMUIConnector;

        private string _ManufacturerLogo;
        private string _DeviceLogo;
        private string _DeviceInfoIcon;
        private UiDmsHandler _UiDmsHandler;

        /// <summary>
        /// Defines close text.
        /// </summary>
        private readonly string _CloseText;

        /// <summary>
        /// Holds selected language's resource manager object.
        /// </summary>
        private ResourceManager _Resources;

        private string _IdentificationDeviceName;
        private string _IdentificationDescription;
        private ILogger _Log;
        private DtmInfo _DtmInfo;
        /// <summary>
        /// Private delegate behind the Close event, so OnCancel can invoke every subscriber and
        /// Dispose can drop them all in one assignment.
        /// </summary>
        private CloseEventDelegate _OnClose;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets or sets device header view model object.
        /// </summary>
        public DeviceIdentificationHeaderViewModel IdentificationHeader
        {
            get
            {
                return _IdentificationHeader;
            }

            set
            {
                _IdentificationHeader = value;
            }
        }

        public string DeviceInfoIcon
        {
            get
            {
                return _DeviceInfoIcon;
            }

            set
            {
                _DeviceInfoIcon = value;
            }
        }

        /// <summary>
        /// Gets close text.
        /// </summary>
        public string CloseText
        {
            get
            {
                return _CloseText;
            }
        }

        /// <summary>
        /// Gets or sets identification device name.
        /// </summary>
        public string IdentificationDeviceName
        {
            get
            {
                return _IdentificationDeviceName;
            }

            set
            {
                _IdentificationDeviceName = value;
                // Raising the notification lets bindings refresh, because the control is its own
                // DataContext and this value is set after the bindings exist.
                OnPropertyChanged("IdentificationDeviceName");
            }
        }

        /// <summary>
        /// Gets or sets identification device description.
        /// </summary>
        public string IdentificationDescription
        {
            get
            {
                return _IdentificationDescription;
            }

            set
            {
                _IdentificationDescription = value;
                OnPropertyChanged("IdentificationDescription");
            }
        }

        #endregion Public Properties

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no binding or other listener has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Defines close event.
        /// </summary>
        public event CloseEventDelegate Close
        {
            // Explicit accessors over a private field let the class both invoke the handlers and
            // clear them, which a plain event would also allow only through its hidden field.
            add
            {
                _OnClose += value;
            }

            remove
            {
                _OnClose -= value;
            }
        }

        #endregion Public Events

        private string _InvokeId = string.Empty;        

        #region Constructor

        public AboutView(ILogger log, DtmInfo dtmInfo, IUDtmUIConnector2 dtmUIConnector)
        {
            // The language id is cast to int and used as a culture id, so 1033 maps to en-US. An
            // unknown id throws here, outside the try block below, so the exception reaches the
            // caller.
            _Resources = GetResourceManager(CultureInfo.GetCultureInfo((int)dtmInfo.LanguageID));
            // The field is readonly, so it can only be set in the constructor, and CloseText
            // raises no change notification.
            _CloseText = _Resources.GetString("Res_Close");
            _DtmInfo = dtmInfo; _Log = log;

            // Each early return below skips InitializeComponent and OnLoadDeviceDetail.
            string pkgInstanceInfo = dtmUIConnector.GetPackageInstanceInfo();
            if (string.IsNullOrEmpty(pkgInstanceInfo))
            {
                _Log?.Error("DeviceUiHost::BeginLoadDeviceUI:Failed to initialize the view, PackageInstanceInfo is null or invalid");
                return;
            }

            // The result supplies CatalogItem.PackageId for every icon path and InstanceInfo for
            // the license type.
            var packageInfo = uFdiDtm.Common.Utility.DataContractSerializer<PackageInfo>.Deserialize(pkgInstanceInfo, null);
            if (packageInfo == null)
            {
                _Log?.Error("DeviceUiHost::BeginLoadDeviceUI:Failed to initialize the view, unbale to deserialize PackageInstanceInfo");
                return;
            }

            try
            {
                string[] themeFiles;
                string path = string.Empty;
                // The theme folder is looked up next to the assembly that holds this code, not
                // under the application data path.
                string fullPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (Directory.Exists(Path.Combine(fullPath, "Theme")))
                {
                    themeFiles = Directory.GetFiles(Path.Combine(fullPath, "Theme\\"));
                    if (themeFiles.Count() != 0)
                    {
                        // Only the first file whose extension is exactly ".xaml" (a case-sensitive
                        // compare) is merged. If the folder has files but none match, no theme is
                        // merged at all.
                        path = themeFiles.Where(file => Path.GetExtension(file).Equals(".xaml")).FirstOrDefault();
                        if (!string.IsNullOrEmpty(path))
                        {
                            this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new System.Uri(path, System.UriKind.Absolute) });
                        }
                    }
                    else
                    {
                        // With an empty Theme folder, local resources are cleared and the built-in
                        // standard theme is loaded from this assembly through a pack URI.
                        this.Resources.Clear();
                        this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new System.Uri("pack://application:,,,/DTMTTx200HART.Ui;Component/Theme/StandardTheme.xaml", UriKind.Absolute) });
                    }
                }
                else
                {
                    this.Resources.Clear();
                    this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new System.Uri("pack://application:,,,/DTMTTx200HART.Ui;Component/Theme/StandardTheme.xaml", UriKind.Absolute) });
                }

                // Bindings in the XAML resolve against this control's own properties, such as
                // CloseText, DeviceInfoIcon and IdentificationHeader.
                this.DataContext = this;

                // A PNG is preferred over a JPG, and if neither exists DeviceInfoIcon stays null.
                // It is set before InitializeComponent because its setter raises no change
                // notification, so the bindings must find the value when they first read it.
                string directoryPath = Path.Combine(_DtmInfo.AppDataPath, "Package");
                if (File.Exists(Path.Combine(directoryPath, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.png")))
                    DeviceInfoIcon = Path.Combine(directoryPath, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.png");
                else if (File.Exists(Path.Combine(directoryPath, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.jpg")))
                    DeviceInfoIcon = Path.Combine(directoryPath, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.jpg");

                // This creates the named elements (grp_, txt_, tb_ and the others) that
                // OnLoadDeviceDetail writes to, so it must run before that call.
                InitializeComponent();

                OnLoadDeviceDetail(dtmInfo, packageInfo); //Create UI
            }
            catch (Exception ex)
            {
                _Log?.Exception($"AboutView::Error in loading Theme File: {ex.Message} ", ex);
            }
        }
        #endregion Constructor

        /// <summary>
        /// Maps the culture name to the base name of an embedded string table, covering eight
        /// cultures. Any other name, for example "en-GB", falls back to the English table.
        /// </summary>
        private ResourceManager GetResourceManager(CultureInfo culture)
        {
            if (culture.Name == "en-US")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-EN", typeof(AboutView).Assembly);
            else if (culture.Name == "ru-RU")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-RU", typeof(AboutView).Assembly);
            else if (culture.Name == "zh-CN")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-ZH", typeof(AboutView).Assembly);
            else if (culture.Name == "fr-FR")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-FR", typeof(AboutView).Assembly);
            else if (culture.Name == "de-DE")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-DE", typeof(AboutView).Assembly);
            else if (culture.Name == "es-ES")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-ES", typeof(AboutView).Assembly);
            else if (culture.Name == "it-IT")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-IT", typeof(AboutView).Assembly);
            else if (culture.Name == "ja-JP")
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-JA", typeof(AboutView).Assembly);
            else//Default
                return new ResourceManager("DTMTTx200HART.Ui.Resources.Strings.Resources-EN", typeof(AboutView).Assembly);
        }

        #region Private Method

        /// <summary>
        /// Fills the caption texts from the selected resource set first, then the value texts. A
        /// key missing from the resource set yields a null text.
        /// </summary>
        private void OnLoadDeviceDetail(DtmInfo dtmInfo, PackageInfo packageInfo)
        {
            grp_DTMInformation.Header = _Resources.GetString("Res_DTM_Information");
            grp_DeviceInformation.Header = _Resources.GetString("Res_Device_Information");
            txt_Vendor.Text = _Resources.GetString("Res_Vendor");
            txt_DtmVersion.Text = _Resources.GetString("Res_DTM_Version");
            txt_Date.Text = _Resources.GetString("Res_Date");
            txt_FDTVersion.Text = _Resources.GetString("Res_FDT_Version");
            txt_DeviceName.Text = _Resources.GetString("Res_Device_Name");
            tb_Version.Text = _Resources.GetString("Res_Version");
            txt_DtmVendor.Text = _Resources.GetString("Res_Vendor");

            // These go through the notifying setters so that labels already bound to them update.
            IdentificationDeviceName = _Resources.GetString("Res_Device_Name");
            IdentificationDescription = _Resources.GetString("Res_Description");

            tb_DeviceName.Text = dtmInfo.Name;
            tb_Vendor.Text = dtmInfo.VendorName;
            // The device version, DTM version and FDT version are fixed literals here and are not
            // read from dtmInfo.
            tb_DeviceVersion.Text = "4";
            tb_DtmVendorName.Text = dtmInfo.VendorName;
            // The date is shown as a four-digit year, month and day joined by hyphens, whatever
            // the selected language.
            tb_DtmDate.Text = dtmInfo.Date.ToString("yyyy-MM-dd");
            tb_DtmVersion.Text = "07.04.01";
            tb_FdtVersion.Text = "1.2";

            if (dtmInfo != null)
            {
                IdentificationHeader = new DeviceIdentificationHeaderViewModel { DeviceName = dtmInfo.Name, Description = dtmInfo.Descriptor };
                // The trailing separator matters because string.Format below joins this location
                // and the PackageId with no separator, giving Package\<id>\Resources\Device.ico.
                var uDTMLocation = Path.Combine(_DtmInfo.AppDataPath, "Package\\");

                // There is no fallback for the device icon, so if the .ico file is absent
                // DeviceIcon keeps whatever the view model started with.
                if (File.Exists(string.Format("{0}{1}\\Resources\\Device.ico", uDTMLocation, packageInfo.CatalogItem.PackageId)))
                    IdentificationHeader.DeviceIcon = string.Format("{0}{1}\\Resources\\Device.ico", uDTMLocation, packageInfo.CatalogItem.PackageId);

                // The manufacturer icon is looked up as a PNG first and as a JPG only if no PNG
                // exists.
                if (File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.png", uDTMLocation, packageInfo.CatalogItem.PackageId)))
                    IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.png", uDTMLocation, packageInfo.CatalogItem.PackageId);
                else if (File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.jpg", uDTMLocation, packageInfo.CatalogItem.PackageId)))
                    IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.jpg", uDTMLocation, packageInfo.CatalogItem.PackageId);

                if (packageInfo != null && packageInfo.InstanceInfo != null)
                    IdentificationHeader.LicenseType = packageInfo.InstanceInfo.LicenseType;

                // The trial notice is shown when the license info is missing or the license type
                // is Trial. Otherwise the notice keeps the visibility set in the XAML.
                if (packageInfo == null || packageInfo.InstanceInfo == null || packageInfo.InstanceInfo.LicenseType == LicenseType.Trial)
                    TrailLicenseStack.Visibility = System.Windows.Visibility.Visible;
            }
            _Log?.Info("AboutView (-) OnLoadDeviceDetail");
        }
        #endregion

        /// <summary>
        /// Reports success at once so the host can go on, since all setup already happened in the
        /// constructor.
        /// </summary>
        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// The About view shows no live device data, so online state changes need no handling.
        /// </summary>
        public void OnOnlineStateChanged(bool state)
        {
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Always allows the host to release the view.
        /// </summary>
        public bool PrepareToRelease()
        {
            return true;
        }

        /// <summary>
        /// Calls the disposing overload and suppresses finalization, as in the standard dispose
        /// pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Responsible for release resources.
        /// </summary>
        /// <param name="isDisposable"></param>
        protected void Dispose(bool isDisposable)
        {
            // Only managed references are released. Clearing the image source lets the loaded
            // bitmap be freed even if the control itself stays referenced.
            if (isDisposable)
            {
                if (Img_Device != null)
                {
                    if (Img_Device.Source != null)
                    {
                        Img_Device.Source = null;
                    }
                    Img_Device = null;
                }
                if (_UiDmsHandler != null)
                {
                    _UiDmsHandler.Dispose();
                    _UiDmsHandler = null;
                }
                _IdentificationHeader = null;
                _UDTMUIConnector = null;
                _DtmInfo = null;
                // Dropping the delegate detaches every Close subscriber, so the host is no longer
                // kept reachable through this view.
                _OnClose = null;
                _Log = null;
            }
        }

        #region OnCancel

        /// <summary>
        /// Passes the cancel request on as the Close event. Nothing happens if no one has
        /// subscribed.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            if (_OnClose != null)
            {
                _OnClose.Invoke();
            }
        }
        #endregion

        private void HelpButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The manual's path is built from CommonApplicationData plus a fixed folder chain and
            // file name. It does not depend on the AppDataPath or PackageId used for the icons.
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DRAVEVIO Industrial IT\\Engineer IT\\DTM\\DRAVEVIO DTM700\\DTM TTx200 HART\\Package\\");
            filePath = Path.Combine(filePath, "9d6fae9c-1fce-46f4-a9b2-18981133c93f");
            filePath = Path.Combine(filePath, "fdipackage");
            filePath = Path.Combine(filePath, "attachments");
            filePath = Path.Combine(filePath, "OI_TTH200_EN_C.pdf");

            // A missing manual is ignored without any message or log entry; otherwise the path is
            // handed to Process.Start.
            if (File.Exists(filePath))
                Process.Start(filePath);
        }
    }
}
