/*
 * Defines the test-case records that property and custom-property tests read from XML files: get
 * cases, update cases, update results, custom property definitions, and two property structs. Each
 * class is marked for both XmlSerializer, through XmlElement names, and ISerializable. Its private
 * SerializationInfo constructor reads back the same keys that GetObjectData writes, and those keys
 * equal the XML element names. The list wrappers hold arrays so that one XML file can carry many
 * cases. FileProperty can also be filled from a provider's IFileProperty, copying every member
 * into a plain value type.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.NetStandard.DataType
{
	#region GetFilePropObjectList

	/// <summary>
	/// Because XmlElement sits on an array field, XmlSerializer writes each item as its own
	/// GetFilePropObject element directly under the root, with no enclosing array element.
	/// </summary>
	[Serializable]
	public sealed class GetFilePropObjectList : ISerializable
	{
		[XmlElement("GetFilePropObject")]
		public GetFilePropObject[] GetFilePropObjs;
		public GetFilePropObjectList()
		{
		}

		/// <summary>
		/// Writes the whole array under the same key as its XML element name, so both serialized
		/// forms use one name.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("GetFilePropObject", GetFilePropObjs, typeof(GetFilePropObject[]));
		}
	}

	#endregion

	#region GetFilePropObject

	[Serializable]
	public sealed class GetFilePropObject : ISerializable
	{
		[XmlElement("FilePath")] public string FilePath;

		/// <summary>
		/// XmlElement on a List makes each key/value pair a separate repeated ProviderProperty
		/// element.
		/// </summary>
		[XmlElement("ProviderProperty")] public List<SerializableKeyValuePair<string, string>> Props;

		/// <summary>
		/// Held apart from FileProps; nothing in this class derives one from the other or checks
		/// that they agree.
		/// </summary>
		[XmlElement("NumberOfFileProperties")] public int NoOfFileProps;

		[XmlElement("FileProperties")]
		public FileProperty[] FileProps;

		[XmlElement("ExpectedException")]
		public string ExpectedEx;
        
        /// <summary>
        /// Optional; the convenience constructor leaves it null unless a value is given.
        /// </summary>
        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties;


        public GetFilePropObject()
        {
        }

        /// <summary>
        /// Stores the given references as they are, with no copying, so later changes to the
        /// caller's list or arrays show through this object.
        /// </summary>
        public GetFilePropObject(string path, List<SerializableKeyValuePair<string, string>> properties, int numberOfFileProps, 
            FileProperty[] fileProps, string expectedException, 
            ProviderPropertyResult[] resultProperties = null)
        {
            FilePath = path;
            Props = properties;
            NoOfFileProps = numberOfFileProps;
            FileProps = fileProps;
            ExpectedEx = expectedException;
            ResultProperties = resultProperties;
        }

		// The special constructor is used to deserialize values.
		private GetFilePropObject(SerializationInfo info, StreamingContext context)
		{
			// Each key read here must match a key written in GetObjectData;
			// SerializationInfo.GetValue throws SerializationException when a name is absent, so
			// renaming a key on one side only breaks deserialization.
			FilePath = (string)info.GetValue("FilePath", typeof(string));
			Props = (List<SerializableKeyValuePair<string, string>>)info.GetValue("ProviderProperty",
				typeof(List<SerializableKeyValuePair<string, string>>));
			NoOfFileProps = (int)info.GetValue("NumberOfFileProperties", typeof(int));
			FileProps = (FileProperty[])info.GetValue("FileProperties", typeof(FileProperty[]));
			ExpectedEx = (string)info.GetValue("ExpectedException", typeof(string));
            ResultProperties = (ProviderPropertyResult[])info.GetValue("ResultProperties", typeof(ProviderPropertyResult[]));
        }

		// Implement this method to serialize data. The method is called 
		// on serialization.
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Use the AddValue method to specify serialized values.
			info.AddValue("FilePath", FilePath, typeof(string));
			info.AddValue("ProviderProperty", Props, typeof(List<SerializableKeyValuePair<string, string>>));
			info.AddValue("NumberOfFileProperties", NoOfFileProps, typeof(int));
			info.AddValue("FileProperties", FileProps, typeof(FileProperty[]));
			info.AddValue("ExpectedException", ExpectedEx, typeof(string));
            info.AddValue("ResultProperties", ResultProperties, typeof(ProviderPropertyResult[]));
        }
	}
	#endregion

	#region UpdateFilePropObject

	/// <summary>
	/// The update counterpart of GetFilePropObject: it carries FilePropertyIn values (id, set id,
	/// value, type), has no property count, and names its exception field Exception rather than
	/// ExpectedException.
	/// </summary>
	[Serializable]
	public sealed class UpdateFilePropObject : ISerializable
	{
		[XmlElement("FilePath")] public string FilePath;

		[XmlElement("ProviderProperty")]
		public List<SerializableKeyValuePair<string, string>> Props;

		[XmlElement("FileProperties")]
		public FilePropertyIn[] FileProps;

		[XmlElement("Exception")]
		public string Exception;

        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties;

        public UpdateFilePropObject()
        {
        }

        public UpdateFilePropObject(string path, List<SerializableKeyValuePair<string, string>> properties,
                FilePropertyIn[] fileProps, string exception, ProviderPropertyResult[] resultProperties = null)
        {
            FilePath = path;
            Props = properties;
            FileProps = fileProps;
            Exception = exception;
            ResultProperties = resultProperties;
        }

		// The special constructor is used to deserialize values.
		private UpdateFilePropObject(SerializationInfo info, StreamingContext context)
		{
			// Uses the same key contract as GetObjectData below; lookups are by name, so the order
			// of reads does not matter.
			FilePath = (string)info.GetValue("FilePath", typeof(string));
			Props = (List<SerializableKeyValuePair<string, string>>)info.GetValue("ProviderProperty",
				typeof(List<SerializableKeyValuePair<string, string>>));
			FileProps = (FilePropertyIn[])info.GetValue("FileProperties", typeof(FilePropertyIn[]));
			Exception = (string)info.GetValue("Exception", typeof(string));
            ResultProperties = (ProviderPropertyResult[])info.GetValue("ResultProperties", typeof(ProviderPropertyResult[]));
        }

		// Implement this method to serialize data. The method is called 
		// on serialization.
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Use the AddValue method to specify serialized values.
			info.AddValue("FilePath", FilePath, typeof(string));
			info.AddValue("ProviderProperty", Props, typeof(List<SerializableKeyValuePair<string, string>>));
			info.AddValue("FileProperties", FileProps, typeof(FilePropertyIn[]));
			info.AddValue("Exception", Exception, typeof(string));
            info.AddValue("ResultProperties", ResultProperties, typeof(ProviderPropertyResult[]));
        }
	}
	#endregion

	#region UpdatedFilePropResultObjectList

	/// <summary>
	/// Wraps an array so that a single XML file lists many update results as repeated
	/// UpdatedFilePropResultObject elements.
	/// </summary>
	[Serializable]
	public sealed class UpdatedFilePropResultObjectList : ISerializable
	{
		[XmlElement("UpdatedFilePropResultObject")]
		public UpdatedFilePropResultObject[] UpdatedFilePropResultObjs;
		public UpdatedFilePropResultObjectList()
		{
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("UpdatedFilePropResultObject", UpdatedFilePropResultObjs, typeof(UpdatedFilePropResultObject[]));
		}
	}
	#endregion

	#region UpdatedFilePropResultObject

	/// <summary>
	/// Adds a provider name and the per-property update outcomes to the fields an update case
	/// carries.
	/// </summary>
	[Serializable]
	public sealed class UpdatedFilePropResultObject : ISerializable
	{
		[XmlElement("FilePath")] public string FilePath;
		/// <summary>
		/// The field is called Name, but its XML element and serialization key are both
		/// ProviderName.
		/// </summary>
		[XmlElement("ProviderName")] public string Name;
		[XmlElement("ProviderProperty")] public List<SerializableKeyValuePair<string, string>> Props;
		[XmlElement("Exception")] public string Exception;
        [XmlElement("ResultProperties")] public ProviderPropertyResult[] ResultProperties;

        [XmlElement("UpdatedFileProperties")]
		public UpdatedFileProperty[] UpdatedFileProperties;

		public UpdatedFilePropResultObject()
		{
		}

		// The special constructor is used to deserialize values.
		private UpdatedFilePropResultObject(SerializationInfo info, StreamingContext context)
		{
			// The reads follow the same keys as the writes in GetObjectData; a mismatch in any one
			// name makes deserialization throw.
			FilePath = (string)info.GetValue("FilePath", typeof(string));
			Name = (string)info.GetValue("ProviderName", typeof(string));
			Props = (List<SerializableKeyValuePair<string, string>>)info.GetValue("ProviderProperty",
				typeof(List<SerializableKeyValuePair<string, string>>));
			UpdatedFileProperties = (UpdatedFileProperty[])info.GetValue("UpdatedFileProperties", typeof(UpdatedFileProperty[]));
			Exception = (string)info.GetValue("Exception", typeof(string));
            ResultProperties = (ProviderPropertyResult[])info.GetValue("ResultProperties", typeof(ProviderPropertyResult[]));
        }

		// Implement this method to serialize data. The method is called 
		// on serialization.
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Use the AddValue method to specify serialized values.
			info.AddValue("FilePath", FilePath, typeof(string));
			info.AddValue("ProviderName", Name, typeof(string));
			info.AddValue("ProviderProperty", Props, typeof(List<SerializableKeyValuePair<string, string>>));
			info.AddValue("UpdatedFileProperties", UpdatedFileProperties, typeof(UpdatedFileProperty[]));
			info.AddValue("Exception", Exception, typeof(string));
            info.AddValue("ResultProperties", ResultProperties, typeof(ProviderPropertyResult[]));
        }
	}
	#endregion

	#region CreateCustomPropDefObject

		/// <summary>
		/// Value is typed object so that it can hold whatever type PropertyDataType names; its
		/// runtime value must itself be serializable by whichever serializer writes this object.
		/// </summary>
		[Serializable]
		public sealed class CreateCustomPropDefObject : ISerializable
		{
			[XmlElement("FilePath")] public string FilePath;
			[XmlElement("PropDisplayName")] public string PropDisplayName;

			[XmlElement("PropertyDataType")]
			public DataTypeEnum PropertyDataType;

			[XmlElement("Exception")] public string Exception;
			[XmlElement("Value")]  public object Value;

			public CreateCustomPropDefObject()
			{
			}

			public CreateCustomPropDefObject(string path, string displayName, DataTypeEnum dataType, object val, string exception)
			{
				FilePath = path;
				PropDisplayName = displayName;
				PropertyDataType = dataType;
				Value = val;
				Exception = exception;
			}

			// The special constructor is used to deserialize values.
			private CreateCustomPropDefObject(SerializationInfo info, StreamingContext context)
			{
				FilePath = (string)info.GetValue("FilePath", typeof(string));
				PropDisplayName = (string)info.GetValue("PropDisplayName", typeof(string));
				PropertyDataType = (DataTypeEnum)info.GetValue("PropertyDataType", typeof(DataTypeEnum));
				// Reading with typeof(object) hands back the stored value as it is, with no
				// conversion to the type PropertyDataType names.
				Value = info.GetValue("Value", typeof(object));
				Exception = (string) info.GetValue("Exception", typeof (string));
			}

			// Implement this method to serialize data. The method is called 
			// on serialization.
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				// Use the AddValue method to specify serialized values.
				info.AddValue("FilePath", FilePath, typeof(string));
				info.AddValue("PropDisplayName", PropDisplayName, typeof(string));
				info.AddValue("PropertyDataType", PropertyDataType, typeof(DataTypeEnum));
				info.AddValue("Value", Value, typeof(object));
				info.AddValue("Exception", Exception, typeof(string));
			}
		}
	#endregion

	#region FileProperty
	/// <summary>
	/// A value type with no ISerializable, so [Serializable] serializes it field by field;
	/// assigning or passing it copies every field.
	/// </summary>
	[Serializable]
	[XmlType(TypeName = "FileProperty")]
	public struct FileProperty
	{
		[XmlElement("PropId")]
		public string PropId;
		[XmlElement("PropSetId")]
		public string PropSetId;
		/// <summary>
		/// Object-typed, like Tag below; XmlSerializer can write such members only when their
		/// runtime types are ones it knows.
		/// </summary>
		[XmlElement("Value")]
		public object Value;
		[XmlElement("Name")]
		public string Name;
		[XmlElement("DisplayName")]
		public string DisplayName;
		[XmlElement("PropertyDataType")]
		public DataTypeEnum PropertyDataType;
		[XmlElement("ReadWrite")]
		public ReadWriteEnum ReadWrite;
		[XmlElement("CanRemove")]
		public bool CanRemove;
		[XmlElement("CanCreateNew")]
		public bool CanCreateNew;
		[XmlElement("Classification")]
		public ClassificationEnum Classification;
		[XmlElement("GlobalKey")]
		public string GlobalKey;
		[XmlElement("Tag")]
		public object Tag; 
		[XmlElement("ProviderId")]
		public string ProviderId;
		[XmlElement("IsDefined")]
		public bool IsDefined;

		/// <summary>
		/// The parameter order differs from the field order: propertyDataType comes third, before
		/// value.
		/// </summary>
		public FileProperty(
			string propId,
			string propSetId,
			DataTypeEnum propertyDataType,
			object value, 
			string name,
			string displayName, 
			ReadWriteEnum readWrite,
			bool canRemove,
			bool canCreateNew,
			ClassificationEnum classification,
			string globalKey,
			object tag,
			string providerId,
			bool isDefined
			)
		{
			PropId = propId;
			PropSetId = propSetId;
			Value = value;
			Name = name;
			DisplayName = displayName;
			PropertyDataType = propertyDataType;
			ReadWrite = readWrite;
			CanRemove = canRemove;
			CanCreateNew = canCreateNew;
			Classification = classification;
			GlobalKey = globalKey;
			Tag = tag;
			ProviderId = providerId;
			IsDefined = isDefined;
		}

		/// <summary>
		/// Copies each member of the interface into the struct. Value and Tag copy only references,
		/// so the struct shares those objects with the provider's property.
		/// </summary>
		public FileProperty(IFileProperty prop)
		{
			PropId = prop.PropId;
			PropSetId = prop.PropSetId;
			Value = prop.Value;
			Name = prop.Name;
			DisplayName = prop.DisplayName;
			PropertyDataType = prop.PropertyDataType;
			ReadWrite = prop.ReadWrite;
			CanRemove = prop.CanRemove;
			CanCreateNew = prop.CanCreateNew;
			Classification = prop.Classification;
			GlobalKey = prop.GlobalKey;
			Tag = prop.Tag;
			ProviderId = prop.ProviderId;
			IsDefined = prop.IsDefined;
		}
	}
	#endregion

	#region FilePropertyIn
	/// <summary>
	/// The input subset of FileProperty used by update cases: identity, value and data type only.
	/// </summary>
	[Serializable]
	[XmlType(TypeName = "FilePropertyIn")]
	public struct FilePropertyIn
	{
		[XmlElement("PropId")]
		public string PropId;
		[XmlElement("PropSetId")]
		public string PropSetId;
		[XmlElement("Value")]
		public object Value;
		[XmlElement("PropertyDataType")]
		public DataTypeEnum PropertyDataType;

		/// <summary>
		/// As in FileProperty, propertyDataType comes before value here, though the field order is
		/// the reverse.
		/// </summary>
		public FilePropertyIn(
			string propId,
			string propSetId,
			DataTypeEnum propertyDataType,
			object value)
		{
			PropId = propId;
			PropSetId = propSetId;
			Value = value;
			PropertyDataType = propertyDataType;
		}
	}
	#endregion
}
