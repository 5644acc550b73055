using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace DTMTTx200.Ui.Tests
{
    /// <summary>
    /// Each UI part reads its texts, icons and theme from its own assembly; the part's classes need
    /// WPF, so these tests read the built assemblies' resources without touching their types.
    /// </summary>
    public class ResourceTests
    {
        private static readonly string[] Parts = { "DTMTTx200HART.Ui", "DTMTTx200FamilyHART.Ui" };

        private static readonly string[] Languages = { "EN", "RU", "ZH", "FR", "DE", "JA", "ES", "IT" };

        /// <summary>
        /// Every key that DeviceUiHostViewModel, FdtStatusBarViewModel and AboutView read.
        /// </summary>
        private static readonly string[] Keys =
        {
            "Res_Apply", "Res_Revert", "Res_Cancel", "Res_Close", "Res_Navigation_Menu", "Res_Description", "Res_Device_Name",
            "Res_UserRole", "Res_PlanningEngineer", "Res_Operator", "Res_Observer", "Res_Maintenance", "Res_Administrator",
            "Res_Connected", "Res_Disconnected", "Res_NotConnected", "Res_Aborted", "Res_Disturbed", "Res_InvalidDevice",
            "Res_Standby", "Res_Connecting", "Res_Disconnecting", "Res_Checking",
            "Res_DataSet", "Res_Datasetlocked", "Res_Devicesetlocked", "Res_Device",
            "Res_InitialData", "Res_ValidModified", "Res_InvalidModified", "Res_AllDataLoaded", "Res_Zombie",
            "Res_Good", "Res_Failure", "Res_FunctionCheck", "Res_OutofSpecification", "Res_MaintenanceRequired", "Res_Intermediate", "Res_NotSupported",
            "Res_DTM_Information", "Res_Device_Information", "Res_Vendor", "Res_DTM_Version", "Res_Date", "Res_FDT_Version", "Res_Version",
        };

        /// <summary>
        /// The paths after "component/" in the pack URIs that the status bar and the About view load.
        /// </summary>
        private static readonly string[] PackPaths =
        {
            "Resources/Connected.ico", "Resources/Disconnected.ico", "Resources/DisconnectedDisturbed.ico", "Resources/Connecting.ico",
            "Resources/Disconnecting.ico", "Resources/Standby.ico", "Resources/database.ico", "Resources/Locked.ico", "Resources/device.ico",
            "Resources/DataSetUnequalDevice.ico", "Resources/value is changed by user.ico", "Resources/device diagnosis passiv.ico",
            "Resources/device failure.ico", "Resources/device under test.ico", "Resources/device off specification.ico",
            "Resources/device maintenance required.ico", "Resources/device ok.ico", "Theme/StandardTheme.xaml",
        };

        public static IEnumerable<object[]> StringTables()
        {
            return from part in Parts from language in Languages select new object[] { part, language };
        }

        public static IEnumerable<object[]> AllParts()
        {
            return Parts.Select(part => new object[] { part });
        }

        [Theory]
        [MemberData(nameof(StringTables))]
        public void StringTableHoldsATextForEveryKeyTheCodeReads(string part, string language)
        {
            // The same base name as GetResourceManager asks for.
            var resources = new ResourceManager(part + ".Resources.Strings.Resources-" + language, Assembly.Load(part));

            Assert.DoesNotContain(Keys, key => string.IsNullOrEmpty(resources.GetString(key)));
        }

        [Theory]
        [MemberData(nameof(AllParts))]
        public void WpfResourcesHoldEveryIconAndTheThemeThePackUrisName(string part)
        {
            var stored = new HashSet<string>();
            using (var reader = new ResourceReader(Assembly.Load(part).GetManifestResourceStream(part + ".g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    stored.Add((string)entry.Key);
                }
            }

            // WPF keeps each resource under its lower-case, escaped path, a XAML page as its compiled .baml.
            Assert.DoesNotContain(PackPaths, path => !stored.Contains(path.Replace(".xaml", ".baml").Replace(" ", "%20").ToLowerInvariant()));
        }
    }
}
