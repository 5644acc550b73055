// Stand-in for the maker's device framework: the uFdiDtm package and data contract types that the UI parts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using uFdiDtm.DataContracts;
using uFdiDtm.DataContracts.PackageInstanceManagement;

namespace uFdiDtm.Common
{
    /// <summary>
    /// The package the user selected and the instance made of it.
    /// </summary>
    [DataContract]
    public class PackageInfo
    {
        [DataMember]
        public CatalogItem CatalogItem { get; set; }

        [DataMember]
        public PackageInstanceInfo InstanceInfo { get; set; }
    }

    /// <summary>
    /// Licence of a package instance.
    /// </summary>
    public enum LicenseType
    {
        Trial,
        Licensed
    }
}

namespace uFdiDtm.Common.Utility
{
    /// <summary>
    /// Reads data contracts from XML with .NET's DataContractSerializer.
    /// </summary>
    public static class DataContractSerializer<T> where T : class
    {
        public static T Deserialize(string xml)
        {
            return Deserialize(xml, null);
        }

        /// <summary>
        /// Gives null for XML that does not hold a <typeparamref name="T"/>.
        /// </summary>
        public static T Deserialize(string xml, IEnumerable<Type> knownTypes)
        {
            try
            {
                using (var reader = XmlReader.Create(new StringReader(xml)))
                {
                    return (T)new System.Runtime.Serialization.DataContractSerializer(typeof(T), knownTypes).ReadObject(reader);
                }
            }
            catch (Exception ex) when (ex is ArgumentNullException || ex is XmlException || ex is SerializationException)
            {
                return null;
            }
        }
    }
}

namespace uFdiDtm.DataContracts
{
    /// <summary>
    /// A menu entry of the device UI, handed in by the host.
    /// </summary>
    public class EntryPoint
    {
    }

    /// <summary>
    /// Catalog entry of a device package.
    /// </summary>
    [DataContract]
    public class CatalogItem
    {
        [DataMember]
        public string PackageId { get; set; }

        [DataMember]
        public string ManufacturerName { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        public string GetDeviceName()
        {
            return DeviceName;
        }
    }
}

namespace uFdiDtm.DataContracts.PackageInstanceManagement
{
    /// <summary>
    /// What is known of one instance of a package.
    /// </summary>
    [DataContract]
    public class PackageInstanceInfo
    {
        [DataMember]
        public uFdiDtm.Common.LicenseType LicenseType { get; set; }
    }
}
