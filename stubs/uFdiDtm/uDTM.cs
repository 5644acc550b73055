// Stand-in for the maker's device framework: the uDTM and uDTMBase types that the UI parts use.
using System;
using uDTM.DataTypes;

namespace uDTM.Common
{
    /// <summary>
    /// Log service that the host hands to the UI parts.
    /// </summary>
    public interface ILogger
    {
        void Info(string message);
        void Error(string message);
        void Exception(string message, Exception exception);
    }

    /// <summary>
    /// Logger that writes each entry to the console, as the host's log service would to its log.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void Info(string message)
        {
            Console.WriteLine("INFO  " + message);
        }

        public void Error(string message)
        {
            Console.WriteLine("ERROR " + message);
        }

        public void Exception(string message, Exception exception)
        {
            Console.WriteLine("ERROR " + message + Environment.NewLine + exception);
        }
    }
}

namespace uDTM.DataTypes
{
    /// <summary>
    /// State of the DTM's state machine: the HART part's names, then the Family part's.
    /// </summary>
    public enum DTMState
    {
        Null,
        Initializing,
        Initialized,
        Checked,
        CommPlugged,
        Parameterizing,
        Parameterized,
        Connecting,
        Connected,
        Disconnecting,
        STANDBY,
        CONFIGURED,
        CONFIGURING,
        BACKUPREQUESTED,
        MONITORINGWITHBACKUP,
        DOWNLOADING,
        DATASET,
        CONNECTING,
        DEVICE,
        DISCONNECTING
    }

    /// <summary>
    /// Dataset states as the DTM reports them in <see cref="uDTMBase.Common.DtmInfo.DtmDataState"/>.
    /// </summary>
    public static class DtmDataState
    {
        public const string AllDataLoaded = "allDataLoaded";
    }
}

namespace uDTMBase.Common
{
    /// <summary>
    /// What the DTM tells its UI about itself, its state and its user.
    /// </summary>
    public class DtmInfo
    {
        /// <summary>
        /// Windows language identifier (LCID) of the operator's language.
        /// </summary>
        public int LanguageID { get; set; }
        public string Name { get; set; }
        public string VendorName { get; set; }
        public DateTime Date { get; set; }
        public string Descriptor { get; set; }
        public string AppDataPath { get; set; }
        public DTMState StateMachine { get; set; }
        public string DtmDataState { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    public class UserInfo
    {
        public FDTUserInformation FDTUserInformation { get; set; }
    }

    public class FDTUserInformation
    {
        public UserLevel UserLevel { get; set; }
    }

    /// <summary>
    /// FDT user levels; ToString gives the names the status bar matches.
    /// </summary>
    public enum UserLevel
    {
        planningEngineer,
        @operator,
        observer,
        maintenance,
        Administrator
    }
}

namespace uDTM.Core2
{
    /// <summary>
    /// The DTM's connection to its UI.
    /// </summary>
    public interface IUDtmUIConnector2
    {
        /// <summary>
        /// Gives the package and its instance as the XML of a <see cref="uFdiDtm.Common.PackageInfo"/>.
        /// </summary>
        string GetPackageInstanceInfo();
    }

    /// <summary>
    /// Connector that serves one package's info, as the DTM would for the package it runs.
    /// </summary>
    public class UDtmUIConnector : IUDtmUIConnector2
    {
        private readonly uFdiDtm.Common.PackageInfo _PackageInfo;

        public UDtmUIConnector(uFdiDtm.Common.PackageInfo packageInfo)
        {
            _PackageInfo = packageInfo;
        }

        public string GetPackageInstanceInfo()
        {
            using (var writer = new System.IO.StringWriter())
            {
                using (var xmlWriter = System.Xml.XmlWriter.Create(writer))
                {
                    new System.Runtime.Serialization.DataContractSerializer(typeof(uFdiDtm.Common.PackageInfo)).WriteObject(xmlWriter, _PackageInfo);
                }
                return writer.ToString();
            }
        }
    }
}
