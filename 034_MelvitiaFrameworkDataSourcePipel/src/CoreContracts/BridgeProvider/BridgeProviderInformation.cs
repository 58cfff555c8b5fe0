/*
 * Describes a bridge provider by name, version and DataSourceCapabilities, as returned by
 * IBridgeProvider.ProviderInformation, and gives it value equality.
 */
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider
{
    [Serializable]
    public struct BridgeProviderInformation
    {
        /// <summary>
        /// The display name of the provider.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The version number of the provider.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The Capabilities of BridgeProvider
        /// </summary>
        public DataSourceCapabilities Capabilities { get; set; }

        public BridgeProviderInformation(string name, string version, DataSourceCapabilities capabilities)
        {
            this.Name = name;
            this.Version = version;
            this.Capabilities = capabilities;
        }

        #region Equality


        public override bool Equals(object obj)
        {
            if (!(obj is BridgeProviderInformation))
                return false;

            BridgeProviderInformation item = (BridgeProviderInformation)obj;

            // Name and Version are compared with instance Equals, so a null Name or Version on
            // this side throws NullReferenceException. Capabilities uses
            // DataSourceCapabilities.Equals, which compares only References, Upload and Download.
            return Name.Equals(item.Name) && Version.Equals(item.Version) && Capabilities.Equals(item.Capabilities);
        }

        public static bool operator ==(BridgeProviderInformation item1, BridgeProviderInformation item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator !=(BridgeProviderInformation item1, BridgeProviderInformation item2)
        {
            return !item1.Equals(item2);
        }

        public override int GetHashCode()
        {
            // The hash uses Name alone, so equal values always share a hash, while values that
            // differ only in Version or Capabilities collide. A null Name throws here.
            return Name.GetHashCode();
        }

        #endregion
    }
}
