/*
 * Holds the custom-property settings read from configuration: whether custom properties are
 * supported, which property set they use and which data types are allowed. The data types are also
 * shown through the contract interface as converted values.
 */
namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
    using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
    using System.Collections.Generic;

    public class CustomPropertyCfg : JALVIREX.Providers.Contracts.ICustomPropertyCfg
    {
        internal CustomPropertyCfg(bool supported, string propSetId, List<DataTypeEnum> dataTypes)
        {
            Supported = supported;
            PropertySetId = propSetId;
            DataTypes = dataTypes;
        }

        #region ICustomPropertyCfg

        public bool Supported { get; private set; }

        public string PropertySetId { get; private set; }

        public List<DataTypeEnum> DataTypes { get; private set; }

        IEnumerable<JALVIREX.AddIns.Contracts.DataTypeEnum> JALVIREX.Providers.Contracts.ICustomPropertyCfg.DataTypes
        {
            get {
                List<DataTypeEnum> dataTypes = this.DataTypes;

                // A null list stays null through the contract view; it does not become an empty
                // sequence.
                return dataTypes == null
                    ? null
                    : dataTypes.ConvertDataTypeEnumCollectionToContract();
            }
        }

        #endregion ICustomPropertyCfg
    }
}
