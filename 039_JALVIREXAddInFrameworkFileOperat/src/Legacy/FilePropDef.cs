/*
 * Holds property-definition data in provider-view enums and exposes it through contract interfaces
 * by converting each enum on read. UnknownPropertySetConfiguration pairs a list of supported data
 * types with a DefaultFilePropDefAttributes set of defaults. FilePropDef describes one concrete
 * property with every attribute required. Public members keep the provider-view types, while
 * explicit interface members return the contract types. Nothing is cached, so each interface read
 * converts again.
 */
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.Providers.Contracts;
using ContractDatatype = JALVIREX.AddIns.Contracts.DataTypeEnum;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
	public class UnknownPropertySetConfiguration : IUnknownPropertySetConfiguration
	{
		public UnknownPropertySetConfiguration(
			System.Collections.Generic.List<DataTypeEnum> supportedDataTypes,
			DefaultFilePropDefAttributes defAttrs,
			bool isSupported)
		{
			this.SupportedDataTypes = supportedDataTypes;
			this.DefaultAttributes = defAttrs;
			this.IsSupported = isSupported;
		}

		/// <summary>
		/// The internal setter lets code in this assembly swap the list after construction, and the
		/// contract view always reads whatever list is current.
		/// </summary>
		public System.Collections.Generic.List<DataTypeEnum> SupportedDataTypes { get; internal set; }

		public DefaultFilePropDefAttributes DefaultAttributes { get; private set; }

		public bool IsSupported { get; private set; }

		/// <summary>
		/// A null list yields an empty sequence instead of null. Select is deferred, so conversion
		/// happens on each enumeration and picks up later list changes; a list of two types yields
		/// two contract values in the same order.
		/// </summary>
		IEnumerable<ContractDatatype> IUnknownPropertySetConfiguration.SupportedDataTypes => this.SupportedDataTypes?.Select(d => d.ConvertDataTypeEnumToContract()) ?? Enumerable.Empty<ContractDatatype>();

		IDefaultFilePropDefAttributes IUnknownPropertySetConfiguration.DefaultAttributes => DefaultAttributes;
	}

	/// <summary>
	/// Each default is nullable, so a caller can leave any attribute unset rather than forcing a
	/// value.
	/// </summary>
	public class DefaultFilePropDefAttributes : IDefaultFilePropDefAttributes
	{
		public DefaultFilePropDefAttributes(
			ReadWriteEnum? readWrite,
			bool? canCreateNew,
			ClassificationEnum? classification,
			string displayNameSuffix)
		{
			this.ReadWrite = readWrite;
			this.CanCreateNew = canCreateNew;
			this.Classification = classification;
			this.DisplayNameSuffix = displayNameSuffix;
		}

		public ReadWriteEnum? ReadWrite { get; private set; }

		public bool? CanCreateNew { get; private set; }

		public ClassificationEnum? Classification { get; private set; }

		public string DisplayNameSuffix { get; private set; }

		/// <summary>
		/// A null value stays null through the conditional access; only a set value is converted,
		/// and again on every read.
		/// </summary>
		JALVIREX.AddIns.Contracts.ReadWriteEnum? IDefaultFilePropDefAttributes.ReadWrite => ReadWrite?.ConvertReadWriteEnumToContract();

		JALVIREX.AddIns.Contracts.ClassificationEnum? IDefaultFilePropDefAttributes.Classification => Classification?.ConvertClassificationEnumToContract();
	}

	/// <summary>
	/// Unlike the defaults class, every attribute here is non-nullable, so the contract members
	/// always return a converted value.
	/// </summary>
	public class FilePropDef : IFilePropDef
	{
		public FilePropDef(
			string id,
			DataTypeEnum dataType,
			ReadWriteEnum readWrite,
			bool canRemove,
			bool canCreateNew,
			string displayName,
			string displayNameSuffix,
			ClassificationEnum classification,
			string globalKey)
		{
			this.Id = id;
			this.DataType = dataType;
			this.ReadWrite = readWrite;
			this.CanRemove = canRemove;
			this.CanCreateNew = canCreateNew;
			this.DisplayName = displayName;
			this.DisplayNameSuffix = displayNameSuffix;
			this.Classification = classification;
			this.GlobalKey = globalKey;
		}

		public string Id { get; private set; }

		public DataTypeEnum DataType { get; private set; }

		public ReadWriteEnum ReadWrite { get; private set; }

		public bool CanRemove { get; private set; }

		public bool CanCreateNew { get; private set; }

		public string DisplayName { get; private set; }

		public string DisplayNameSuffix { get; private set; }

		public ClassificationEnum Classification { get; private set; }

		public string GlobalKey { get; private set; }

		JALVIREX.AddIns.Contracts.DataTypeEnum IFilePropDef.DataType => this.DataType.ConvertDataTypeEnumToContract();

		JALVIREX.AddIns.Contracts.ReadWriteEnum IFilePropDef.ReadWrite => this.ReadWrite.ConvertReadWriteEnumToContract();

		JALVIREX.AddIns.Contracts.ClassificationEnum IFilePropDef.Classification => this.Classification.ConvertClassificationEnumToContract();
	}
}
