/*
 * String constants for status keys. CommunicationStatusConst values are what
 * FdtStatusBarViewModel.UpdateCommunicationStatus matches to pick an icon and a localized text.
 * DeviceHealthConst holds readable device health names.
 */
namespace DTMTTx200FamilyHART.Ui.ViewModel
{

    #region Communication Status Const

    /// <summary>
    /// Constant class to hold all communication status image name
    /// </summary>
    public class CommunicationStatusConst
    {
        /// <summary>
        /// Callers match these by exact, case-sensitive value, so changing one of these strings
        /// changes which incoming statuses match.
        /// </summary>
        public const string Connected = "Connected";
        public const string Disconnected = "Disconnected";
        /// <summary>
        /// Shown with the Disconnected text, but it keeps its own icon case in GetCommStatusIcon.
        /// </summary>
        public const string NotConnected = "NotConnected";

        public const string Disturbed = "Disturbed";
        public const string Standby = "Standby";
        public const string Aborted = "Aborted";
        public const string InvalidDevice = "InvalidDevice";

        public const string Connecting = "Connecting";
        public const string Checking = "Checking";
        public const string Disconnecting = "Disconnecting";
    }
    #endregion

    #region Device Health Const

    /// <summary>
    /// Constant class to hold all device health image name
    /// </summary>
    public class DeviceHealthConst
    {
        public const string Failure = "Failure";
        public const string Checkfunction = "Check function";
        public const string Outofspecification = "Out of specification";
        public const string Maintenancerequired = "Maintenance required";
        public const string Diagnosisactive = "Diagnosis active";
        public const string Good = "Good";
    }
    #endregion
}
