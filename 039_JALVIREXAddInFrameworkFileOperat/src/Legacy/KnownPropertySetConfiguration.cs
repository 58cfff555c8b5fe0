/*
 * Stores one known property set read from configuration: its id, allowed data types, default
 * attributes and listed definitions. The manager reads the typed members when resolving a
 * property, while contract callers get converted or upcast views of the same data.
 */
namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
    using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
    using System.Collections.Generic;
    using System.Linq;

    using MafContract = JALVIREX.AddIns.Contracts;

    public class KnownPropertySetConfiguration : JALVIREX.Providers.Contracts.IKnownPropertySetConfiguration
    {
        public KnownPropertySetConfiguration(
            string propSetId,
            List<FileProperties.DataTypeEnum> supportedDataTypes,
            DefaultFilePropDefAttributes defAttrs,
            List<FilePropDef> filePropDefs)
        {
            this.PropSetId = propSetId;
            this.DefaultAttributes = defAttrs;
            this.FilePropDefs = filePropDefs;
            this.SupportedDataTypes = supportedDataTypes;
        }

        public string PropSetId { get; private set; }

        /// <summary>
        /// Null means every data type is allowed; the setter is internal, so code in this assembly
        /// can replace the list after construction.
        /// </summary>
        public List<DataTypeEnum> SupportedDataTypes { get; internal set; }

        public DefaultFilePropDefAttributes DefaultAttributes { get; private set; }

        /// <summary>
        /// May be null when the set lists no definitions, and may hold null entries for definitions
        /// that failed to convert.
        /// </summary>
        public List<FilePropDef> FilePropDefs { get; private set; }

        #region IKnownPropertySetConfiguration

        IEnumerable<MafContract.DataTypeEnum> JALVIREX.Providers.Contracts.IKnownPropertySetConfiguration.SupportedDataTypes
        {
            get {
                List<FileProperties.DataTypeEnum> dataTypes = this.SupportedDataTypes;

                // Null becomes an empty sequence here. The conversion is lazy, so it runs on each
                // enumeration and reflects the list as it is at that time.
                return (dataTypes == null)
                    ? Enumerable.Empty<MafContract.DataTypeEnum>()
                    : dataTypes
                         .Select(dt => dt.ConvertDataTypeEnumToContract());
            }
        }

        JALVIREX.Providers.Contracts.IDefaultFilePropDefAttributes JALVIREX.Providers.Contracts.IKnownPropertySetConfiguration.DefaultAttributes
        {
            get { return this.DefaultAttributes; }
        }

        IEnumerable<JALVIREX.Providers.Contracts.IFilePropDef> JALVIREX.Providers.Contracts.IKnownPropertySetConfiguration.FilePropDefs
        {
            get { return this.FilePropDefs; }
        }

        #endregion IKnownPropertySetConfiguration
    }
}
