/*
 * Starts one of two device UI parts in a WPF window and hands it what the framework would. Main
 * checks the arguments, builds the DTM and package descriptions, then creates the chosen part's
 * view model and About view and binds them to MainWindow. When the window loads, it makes an edit
 * context active and marks it changed. When the window closes, it disposes the view, the view
 * model and the dialog handler. The Application must exist before the parts are built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using uDTM.Common;
using uDTM.Core2;
using uDTM.DataTypes;
using uDTMBase.Common;
using uFdiDtm.Common;
using uFdiDtm.DataContracts;
using uFdiDtm.DataContracts.PackageInstanceManagement;
using uFdiDtm.DeviceUI;
using uFdiDtm.DeviceUI.Model;
using uFdiDtm.DeviceUI.ViewModel;

namespace DeviceUiHost
{
    /// <summary>
    /// Plays the device-configuration frame's part: hands one UI part what the framework would and
    /// shows it in one window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            int languageId;
            // Exactly two arguments are needed: "hart 1031" gives languageId 1031, while "hart de"
            // fails TryParse and exits with 1.
            if (args.Length != 2 || !int.TryParse(args[1], out languageId))
            {
                Console.WriteLine("Usage: DeviceUiHost hart|family <language as a Windows LCID, e.g. 1031>");
                return 1;
            }
            if (args[0] != "hart" && args[0] != "family")
            {
                Console.WriteLine("Unknown part '" + args[0] + "': use hart or family.");
                return 1;
            }
            bool hart = args[0] == "hart";

            // Creating the application registers the pack:// scheme that the parts load their resources by.
            var application = new Application();
            // DTMState holds both parts' state names, so the HART part gets Connected and the
            // Family part gets DEVICE.
            var dtmInfo = new DtmInfo
            {
                LanguageID = languageId,
                Name = "Sample device",
                VendorName = "Sample vendor",
                Date = DateTime.Today,
                Descriptor = "Sample tag",
                AppDataPath = Path.GetTempPath(),
                StateMachine = hart ? DTMState.Connected : DTMState.DEVICE,
                DtmDataState = DtmDataState.AllDataLoaded,
                UserInfo = new UserInfo { FDTUserInformation = new FDTUserInformation { UserLevel = UserLevel.maintenance } },
            };
            // A fresh GUID is made on every run; the connector serializes this object to XML when
            // the About view asks for it.
            var packageInfo = new PackageInfo
            {
                CatalogItem = new CatalogItem { PackageId = Guid.NewGuid().ToString(), DeviceName = "Sample device", ManufacturerName = "Sample vendor", Version = "1.0" },
                InstanceInfo = new PackageInstanceInfo { LicenseType = LicenseType.Trial },
            };
            var connector = new UDtmUIConnector(packageInfo);
            var uiDmsHandler = new UiDmsHandler();
            ILogger log = new ConsoleLogger();
            // Stays empty, so the view model gets no menu entries.
            var rootMenuList = new List<EntryPoint>();

            DeviceUiHostViewModelBase viewModel;
            UserControl aboutView;
            if (hart)
            {
                viewModel = new DTMTTx200HART.Ui.ViewModel.DeviceUiHostViewModel(uiDmsHandler, packageInfo, dtmInfo, Dispatcher.CurrentDispatcher, rootMenuList, log);
                aboutView = new DTMTTx200HART.Ui.View.AboutView(log, dtmInfo, connector);
            }
            else
            {
                viewModel = new DTMTTx200FamilyHART.Ui.ViewModel.DeviceUiHostViewModel(uiDmsHandler, packageInfo, dtmInfo, Dispatcher.CurrentDispatcher, rootMenuList, log);
                aboutView = new DTMTTx200FamilyHART.Ui.View.AboutView(log, dtmInfo, connector);
            }

            var window = new MainWindow { DataContext = viewModel };
            window.About.Content = aboutView;
            ((IDeviceUIView)aboutView).Close += window.Close;
            // Once the command bar is bound, a page is opened and edited, as the framework does.
            window.Loaded += (sender, e) =>
            {
                // Setting ActiveEditContext raises ActiveEditContextChanged with (null,
                // editContext); setting HasChanges afterwards raises the context's Changed event.
                var editContext = new EditContext(viewModel);
                viewModel.EditContextManager.ActiveEditContext = editContext;
                editContext.HasChanges = true;
            };
            window.Closed += (sender, e) =>
            {
                ((IDisposable)aboutView).Dispose();
                // The view is disposed first, then the view model, then the dialog handler.
                viewModel.Dispose();
                uiDmsHandler.Dispose();
            };
            // Run blocks until the window closes, and its exit code becomes the process's exit
            // code.
            return application.Run(window);
        }
    }
}
