/*
 * Builds the About panel a device UI host shows for the TTx200 HART DTM. The constructor first
 * picks a localized ResourceManager from the DTM language ID. It then reads and deserializes the
 * package instance info from the connector, merges a theme dictionary, resolves the device icon
 * path, runs InitializeComponent and fills labels and values through OnLoadDeviceDetail. The
 * control is its own DataContext, and two identification strings raise PropertyChanged so bindings
 * refresh. Cancel raises the Close event, the help button opens a PDF manual when it exists, and
 * Dispose drops the image, handler and held references.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Reflection;
using System.Diagnostics;
using uDTM.Core2;
using System.ComponentModel;
using System.Resources;
using System.Windows.Media.Animation;
using System.IO;
using uFdiDtm.Common;
using uDTM.Common;
using uDTMBase.Common;
using uFdiDtm.DeviceUI;
using uFdiDtm.DeviceUI.ViewModel;
using System.Xml.Serialization;
using System.Text;
using System.Linq;
using DTMTTx200FamilyHART.Ui.ViewModel;
namespace DTMTTx200FamilyHART.Ui.View
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : System.Windows.Controls.UserControl, IDeviceUIView, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Built in OnLoadDeviceDetail from the DTM name and descriptor, plus icon paths and
        /// license type when available; its setter raises no PropertyChanged.
        /// </summary>
        private DeviceIdentificationHeaderViewModel _IdentificationHeader;

        public DeviceIdentificationHeaderViewModel IdentificationHeader
        {
            get { return _IdentificationHeader; }
            set { _IdentificationHeader = value; }
        }

        protected IUDtmUIConnector2 _UDTMUIConnector;
        private string _ManufacturerLogo;
        
        private string _DeviceLogo;
        
        private string _DeviceInfoIcon;

        /// <summary>
        /// Set in the constructor to the package's Device.png, or Device.jpg if no png exists;
        /// stays null when neither file is found.
        /// </summary>
        public string DeviceInfoIcon
        {
            get { return _DeviceInfoIcon; }
            set { _DeviceInfoIcon = value; }
        }

        private UiDmsHandler _UiDmsHandler;
        /// <summary>
        /// Read once in the constructor from the culture-specific resources, so it never changes
        /// for the life of the view.
        /// </summary>
        private readonly string _CloseText;
        private ResourceManager _Resources;
        public string CloseText { get { return _CloseText; } }
        string _IdentificationDeviceName;
        string _IdentificationDescription;
        
        public string IdentificationDeviceName
        {
            get { return _IdentificationDeviceName; }
            set
            {
                _IdentificationDeviceName = value;

                OnPropertyChanged("IdentificationDeviceName");
            }
        }

       
        public string IdentificationDescription
        {
            get { return _IdentificationDescription; }
            set
            {
                _IdentificationDescription = value;

                OnPropertyChanged("IdentificationDescription");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so setting the identification
        /// properties before anything binds is harmless.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Wraps the private _OnClose delegate; OnCancel invokes it and Dispose clears every
        /// subscriber.
        /// </summary>
        public event CloseEventDelegate Close
        {
            add {_OnClose += value; }
            remove { _OnClose -= value; }
        }


        private ILogger _Log;
        private DtmInfo _DtmInfo;
        private CloseEventDelegate _OnClose;
        private string _InvokeId = string.Empty;
        /// <summary>
        /// If the package info is empty or cannot be deserialized, the constructor returns early.
        /// The view then has only its resources and close text: no theme, no DataContext, no
        /// InitializeComponent and no device details.
        /// </summary>
        public AboutView(ILogger log, DtmInfo dtmInfo, IUDtmUIConnector2 dtmUIConnector)
        {
            // LanguageID is used as a Windows LCID; for example 1049 gives culture ru-RU and the
            // Russian string table. GetCultureInfo throws for an unsupported LCID, and this call
            // sits outside the try block, so such an exception leaves the constructor.
            _Resources = GetResourceManager(System.Globalization.CultureInfo.GetCultureInfo((int)dtmInfo.LanguageID));
            _CloseText = _Resources.GetString("Res_Close");

            _DtmInfo = dtmInfo;
            _Log = log;
            string serializedObject = dtmUIConnector.GetPackageInstanceInfo();
            if (string.IsNullOrEmpty(serializedObject))
            {
                _Log?.Error("DeviceUiHost::BeginLoadDeviceUI:Failed to initialize the view, PackageInstanceInfo is null or invalid");
                return;
            }
            
            PackageInfo packageInfo = uFdiDtm.Common.Utility.DataContractSerializer<PackageInfo>.Deserialize(serializedObject);
            if (packageInfo == null)
            {
                _Log?.Error("DeviceUiHost::BeginLoadDeviceUI:Failed to initialize the view, unbale to deserialize PackageInstanceInfo");
                return;
            }

            try
            {
                string[] files;
                string FilePath = string.Empty;
                // Theme lookup looks in a Theme folder next to the executing assembly, not the
                // current directory.
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (Directory.Exists(Path.Combine(path, "Theme")))
                {
                    files = Directory.GetFiles(Path.Combine(path, @"Theme\"));
                    // The packaged standard theme is used only when the Theme folder is missing or
                    // empty. If the folder has files but none ends in .xaml, no dictionary is
                    // merged at all. If several do, the first one returned is used.
                    if (files.Count() != 0)
                    {
                        FilePath = files.Where(file => Path.GetExtension(file).Equals(".xaml")).FirstOrDefault();
                        if (!string.IsNullOrEmpty(FilePath))
                        {
                            this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(FilePath, UriKind.Absolute) });
                        }
                    }
                    else
                    {
                        // Clears resources already on the control before the packaged
                        // StandardTheme dictionary is merged from this assembly through a pack
                        // URI.
                        this.Resources.Clear();
                        this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;Component/Theme/StandardTheme.xaml") });
                    }
                }
                else
                {
                    this.Resources.Clear();
                    this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/DTMTTx200FamilyHART.Ui;Component/Theme/StandardTheme.xaml") });
                }
              
                // Self-binding lets the XAML reach CloseText, DeviceInfoIcon, IdentificationHeader
                // and the identification strings directly.
                this.DataContext = this;
                string dtmRootPath = System.IO.Path.Combine(_DtmInfo.AppDataPath, "Package");
                if (File.Exists(Path.Combine(dtmRootPath,
                    string.Concat(packageInfo.CatalogItem.PackageId, @"\\Resources\\Device.png"))))
                {
                    DeviceInfoIcon = Path.Combine(dtmRootPath,
                    string.Concat(packageInfo.CatalogItem.PackageId, @"\\Resources\\Device.png"));
                }
                else if (File.Exists(Path.Combine(dtmRootPath,
                    string.Concat(packageInfo.CatalogItem.PackageId, @"\\Resources\\Device.jpg"))))
                {
                    DeviceInfoIcon = Path.Combine(dtmRootPath,
                    string.Concat(packageInfo.CatalogItem.PackageId, @"\\Resources\\Device.jpg"));
                }
                // Runs after the theme and DataContext are set and before OnLoadDeviceDetail,
                // because that method writes to the named controls this call creates.
                InitializeComponent();


                OnLoadDeviceDetail(dtmInfo, packageInfo);
            }
            catch (Exception e)
            {
                _Log?.Exception($"AboutView::Error in loading Theme File: {e.Message} ", e);
            }
        }

        /// <summary>
        /// Get a ResourceManager instance for the corresponding Culture
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        private System.Resources.ResourceManager GetResourceManager(System.Globalization.CultureInfo culture)
        {
            // Compares the full culture name exactly, so only these eight names get their own
            // table. A neighbouring culture such as de-AT falls through to the English resources,
            // like every other unmatched name.
            if (culture.Name == ("en-US"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-EN", typeof(AboutView).Assembly);
            }
            if (culture.Name == ("ru-RU"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-RU", typeof(AboutView).Assembly);
            }
            if (culture.Name == ("zh-CN"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-ZH", typeof(AboutView).Assembly);
            }
            if (culture.Name == ("fr-FR"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-FR", typeof(AboutView).Assembly);
            }
            if (culture.Name == ("de-DE"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-DE", typeof(AboutView).Assembly);
            }
            if (culture.Name == ("es-ES"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-ES", typeof(AboutView).Assembly);
            }
            if (culture.Name == ("it-IT"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-IT", typeof(AboutView).Assembly);
            }
            if (culture.Name == ("ja-JP"))
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-JA", typeof(AboutView).Assembly);
            }
            else
            {
                return new System.Resources.ResourceManager("DTMTTx200FamilyHART.Ui.Resources.Strings.Resources-EN", typeof(AboutView).Assembly);
            }
        }

        /// <summary>
        /// Labels come from the localized resources. Vendor and date come from dtmInfo, while
        /// device name, device version, DTM version and FDT version are fixed literals. Icons and
        /// license state are read from files and package info.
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

            IdentificationDeviceName = _Resources.GetString("Res_Device_Name");
            IdentificationDescription= _Resources.GetString("Res_Description");           
            tb_DeviceName.Text = "TTx200 Family Hart";
            tb_Vendor.Text = dtmInfo.VendorName;
            tb_DeviceVersion.Text = "6";
            tb_DtmVendorName.Text = dtmInfo.VendorName;
            // Formats the DTM date as four-digit year, month and day joined by hyphens, whatever
            // the UI culture.
            tb_DtmDate.Text = dtmInfo.Date.ToString("yyyy-MM-dd");
            tb_DtmVersion.Text = "07.06.01";
            tb_FdtVersion.Text = "1.2";
            if (dtmInfo != null)
            {
                IdentificationHeader = new DeviceIdentificationHeaderViewModel
                {
                    DeviceName = dtmInfo.Name,
                    
                    Description = dtmInfo.Descriptor,

                };

                string baseRootFolder = System.IO.Path.Combine(_DtmInfo.AppDataPath, @"Package\");
                
                // The device icon is taken only from Device.ico. A missing file leaves DeviceIcon
                // unset on the header model.
                if (System.IO.File.Exists(string.Format("{0}{1}\\Resources\\Device.ico", baseRootFolder,
                    packageInfo.CatalogItem.PackageId)))
                {
                    IdentificationHeader.DeviceIcon = string.Format("{0}{1}\\Resources\\Device.ico", baseRootFolder,
                        packageInfo.CatalogItem.PackageId);
                }

                // A Manufacturer.png is preferred over a Manufacturer.jpg. If neither exists,
                // ManufactureIcon stays unset.
                if (System.IO.File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.png", baseRootFolder,
                    packageInfo.CatalogItem.PackageId)))
                {
                    IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.png", baseRootFolder,
                        packageInfo.CatalogItem.PackageId);
                }
                else if (System.IO.File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.jpg", baseRootFolder,
                    packageInfo.CatalogItem.PackageId)))
                {
                    IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.jpg", baseRootFolder,
                        packageInfo.CatalogItem.PackageId);
                }

                // The license type is copied only when instance info exists; otherwise the header
                // keeps its default.
                if (packageInfo != null && packageInfo.InstanceInfo != null)
                {
                    IdentificationHeader.LicenseType = packageInfo.InstanceInfo.LicenseType;
                }

                // The trial banner is made visible when instance info is absent or the license is
                // Trial. Any other license leaves the stack at whatever visibility the XAML gives
                // it.
                if ((packageInfo == null ||
                      packageInfo.InstanceInfo == null ||
                      packageInfo.InstanceInfo.LicenseType == LicenseType.Trial))
                {
                    TrailLicenseStack.Visibility = Visibility.Visible;
                }
            }
            
                _Log?.Info("AboutView (-) OnLoadDeviceDetail");
            
        }

        /// <summary>
        /// Interface members required by IDeviceUIView. The view has no setup step, no
        /// online/offline behaviour and no refreshable data.
        /// </summary>
        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// DTM online mode has been changed.
        /// </summary>
        /// <param name="state">Online state or false in case of offline.</param>
        public void OnOnlineStateChanged(bool state)
        {
            
        }

        /// <summary>
        /// Refresh data in control.
        /// </summary>
        public void Refresh()
        {
           
        }
        /// <summary>
        /// Prepares the UI to be released. Asks user to apply changes.
        /// </summary>
        /// <returns>True, the normal close. False, user decides to stay.</returns>
        public bool PrepareToRelease()
        {
            // Always agrees to close, because the view holds no edits that would need confirming.
            return true;
        }

        /// <summary>
        /// Free resources.
        /// </summary>
        public void Dispose()
        {
           
            // Runs the managed cleanup and suppresses finalization.
            Dispose(true);   
            GC.SuppressFinalize(this);            
        }

        /// <summary>
        /// Work happens only when called with true. Each reference is nulled after release, so a
        /// second Dispose finds nothing left to dispose, including the handler.
        /// </summary>
        protected void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Clearing the image source and then the field lets the bitmap be released with
                // the view.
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
                // Dropping the close delegate means OnCancel raises nothing after disposal.
                _OnClose = null;
                _Log = null;
            }
        }

        /// <summary>
        /// Click handler for the cancel button. It notifies the host through the Close subscribers
        /// when at least one exists, and does nothing otherwise.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            if (_OnClose != null)
            {
                _OnClose();
            }
        }

        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            // Builds the manual path under the machine-wide CommonApplicationData folder from
            // fixed segments. It does not use _DtmInfo.AppDataPath or the current package ID.
            string ManualPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"DRAVEVIO Industrial IT\Engineer IT\DTM\DRAVEVIO DTM700\DTM TTx200 Family HART\Package\");
            ManualPath = System.IO.Path.Combine(ManualPath, @"9d6fae9c-1fce-46f4-a9b2-18981133c93f");
            ManualPath = System.IO.Path.Combine(ManualPath, @"fdipackage");
            ManualPath = System.IO.Path.Combine(ManualPath, @"attachments");
            ManualPath = System.IO.Path.Combine(ManualPath, @"OI_TTH200_EN_D.pdf");
            // If the manual file is not there, the click does nothing and reports nothing.
            // Otherwise the path is handed to Process.Start.
            if (File.Exists(ManualPath))
            {
                System.Diagnostics.Process.Start(ManualPath);
            }
        }
    }
}
