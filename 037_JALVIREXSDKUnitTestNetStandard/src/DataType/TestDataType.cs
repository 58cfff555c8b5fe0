using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;
using JALVIREX.Service.Contracts;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.NetStandard.DataType
{
    #region UpdatedFileProperty
    /// <summary>
    /// Store file properties that has been update by provider where the operation is done offline.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "UpdatedFileProperty")]
    public struct UpdatedFileProperty
    {
        /// <summary>
        /// The status of the opearation
        /// </summary>
        [XmlElement("Status")]
        public OperationStatus Status;

        /// <summary>
        /// The operation description.
        /// </summary>
        [XmlElement("Description")]
        public string Description;

        /// <summary>
        /// The exception is held as a string so it can be written to and compared from XML.
        /// </summary>
        [XmlElement("Exception")]
        public string Exception;

        /// <summary>
        /// File property that has been modified.
        /// </summary>
        [XmlElement("FileProp")]
        public FileProperty FileProp;

        /// <summary>
        /// A struct constructor must assign every field before it returns, so a field added to this
        /// struct must also be set here.
        /// </summary>
        public UpdatedFileProperty(OperationStatus status, string description, string exception, FileProperty fileProp)
        {
            this.Status = status;
            this.Description = description;
            this.Exception = exception;
            this.FileProp = fileProp;
        }
    }

    #endregion
    #region ProviderPropertyResult

    /// <summary>
    /// used to store on add provider properties.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "ProviderPropertyResult")]
    public class ProviderPropertyResult : ISerializable
    {
        [XmlElement("Name")]
        public string Name;
        [XmlElement("Value")]
        public string Value;
        [XmlElement("IsGlobal")]
        public bool IsGlobal;
        /// <summary>
        /// The nullable type keeps three states. Null means the flag was not given, which is
        /// distinct from an explicit false.
        /// </summary>
        [XmlElement("TranslateValueToFullPath")]
        public bool? TranslateValueToFullPath;

        #region Constructors

        /// <summary>
        /// Kept empty for XmlSerializer, which creates the object and then assigns the public
        /// fields.
        /// </summary>
        public ProviderPropertyResult()
        {

        }

        /// <summary>
        /// Initializes a new instance of the ProviderPropertyResult class.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="isGlobal">Indicate whether the value to be stored in the project file as a global property.</param>
        /// <param name="translateValueToFullPath">Indicate whether the value to be converted to full path design data manager project file.</param>
        public ProviderPropertyResult(string name, string value, bool isGlobal, bool? translateValueToFullPath)
        {
            this.Name = name;
            this.Value = value;
            this.IsGlobal = isGlobal;
            this.TranslateValueToFullPath = translateValueToFullPath;
        }

        /// <summary>
        /// Initializes a new instance of the ProviderPropertyResult class.
        /// </summary>
        /// <param name="provPropResult">The provider property result to copy the name, value and global flag from.</param>
        /// <param name="translateValueToFullPath">Indicate whether the value to be converted to full path design data manager project file.</param>
        public ProviderPropertyResult(IProviderPropertyResult provPropResult, bool? translateValueToFullPath)
        {
            this.Name = provPropResult.Name;
            this.Value = provPropResult.Value;
            this.IsGlobal = provPropResult.IsGlobal;
            this.TranslateValueToFullPath = translateValueToFullPath;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Used to serialize the object.
        /// </summary>	
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", this.Name, typeof(string));
            info.AddValue("Value", this.Value, typeof(string));
            info.AddValue("IsGlobal", this.IsGlobal, typeof(bool));
            // A null TranslateValueToFullPath is stored as a null nullable bool, keeping it
            // distinct from false.
            info.AddValue("TranslateValueToFullPath", this.TranslateValueToFullPath, typeof(bool?));
        }
        #endregion
    }
    #endregion
    #region GetRefObject

    [Serializable()]
    public sealed class GetRefObjectList : ISerializable
    {
        /// <summary>
        /// Get Ref Object
        /// </summary>
        [XmlElement("GetRefObject")]
        public GetRefObject[] GetRefObjs;

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key matches the XML element name "GetRefObject". No constructor here reads it
            // back.
            info.AddValue("GetRefObject", GetRefObjs, typeof(GetRefObject[]));
        }
    }

    /// <summary>
    /// To serialize and deserialize informations to/from XML file
    /// </summary>
    [Serializable()]
    public sealed class GetRefObject : ISerializable
    {
        #region Public Properties

        /// <summary>
        /// Gets directory
        /// </summary>
        [XmlElement("Directory")]
        public string Directory;
        /// <summary>
        /// Gets provider properties
        /// </summary>
        [XmlElement("Property")]
        public List<SerializableKeyValuePair<string, string>> Props;
        /// <summary>
        /// Gets number of references
        /// </summary>
        [XmlElement("NumberOfReference")]
        public int NoRefs;
        /// <summary>
        /// Gets file references
        /// </summary>
        [XmlElement("Reference")]
        public FileReference[] Refs;

        /// <summary>
        /// Gets number of composed references
        /// </summary>
        [XmlElement("NumberOfComposedReference")]
        public int NoComposedRefs;
        /// <summary>
        /// Gets composed references
        /// </summary>
        [XmlElement("ComposedReference")]
        public ComposedFileReference[] ComposedRefs;

        /// <summary>
        /// Gets expected exception
        /// </summary>
        [XmlElement("ExpectedException")]
        public string ExpectedEx;
        /// <summary>
        /// Gets provider results
        /// </summary>
        [XmlElement("ProviderResult")]
        public ProviderResult[] ProviderResults;
        /// <summary>
        /// Properties the provider is expected to return. Each one is written as a repeated
        /// ResultProperties element.
        /// </summary>
        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties;

        #endregion

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before
        /// filling fields from the XML. Removing it breaks reading test files.
        /// </summary>
        public GetRefObject()
        { }

        /// <summary>
        /// ProviderResults is not a parameter and is left null. Callers that need expected provider
        /// results must set the field after construction. NoRefs and NoComposedRefs are stored as
        /// given and are never checked against the lengths of references or composedRefs.
        /// </summary>
        public GetRefObject(string path, List<SerializableKeyValuePair<string, string>> providerProperties, int numberOfReference, FileReference[] references, int noComposedRefs, ComposedFileReference[] composedRefs, string expectedException, ProviderPropertyResult[] resultProperties)
        {
            this.Directory = path;
            this.Props = providerProperties;
            this.NoRefs = numberOfReference;
            this.Refs = references;
            this.NoComposedRefs = noComposedRefs;
            this.ComposedRefs = composedRefs;
            this.ExpectedEx = expectedException;
            this.ResultProperties = resultProperties;
        }


        #region ISerializable Members

        /// <summary>
        /// Used to serialize the object.
        /// </summary>	
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Directory", this.Directory, typeof(string));
            info.AddValue("Property", this.Props, typeof(List<SerializableKeyValuePair<string, string>>));
            info.AddValue("NumberOfReference", this.NoRefs, typeof(int));
            info.AddValue("Reference", this.Refs, typeof(FileReference[]));

            info.AddValue("NumberOfComposedReference", this.NoComposedRefs, typeof(int));
            info.AddValue("ComposedReference", this.ComposedRefs, typeof(ComposedFileReference[]));

            info.AddValue("ExpectedException", this.ExpectedEx, typeof(string));
            // The key "ProviderResults" differs from the XML element name "ProviderResult". The
            // deserialization constructor reads the same key, so the two must change together.
            info.AddValue("ProviderResults", this.ProviderResults, typeof(ProviderResult[]));
            info.AddValue("ResultProperties", this.ResultProperties, typeof(ProviderPropertyResult[]));
        }

        /// <summary>
        /// Each key read here must match the key written in GetObjectData, not the XML element
        /// name. "ProviderResults" is read for a field whose XML element is "ProviderResult", so
        /// renaming either side alone loses the value on deserialization.
        /// </summary>
        private GetRefObject(SerializationInfo info, StreamingContext context)
        {
            this.Directory = (string)info.GetValue("Directory", typeof(string));
            this.Props = (List<SerializableKeyValuePair<string, string>>)info.GetValue("Property", typeof(List<SerializableKeyValuePair<string, string>>));
            this.NoRefs = (int)info.GetValue("NumberOfReference", typeof(int));
            this.Refs = (FileReference[])info.GetValue("Reference", typeof(FileReference[]));

            this.NoComposedRefs = (int)info.GetValue("NumberOfComposedReference", typeof(int));
            this.ComposedRefs = (ComposedFileReference[])info.GetValue("ComposedReference", typeof(ComposedFileReference[]));

            this.ExpectedEx = (string)info.GetValue("ExpectedException", typeof(string));
            this.ProviderResults = (ProviderResult[])info.GetValue("ProviderResults", typeof(ProviderResult[]));
            this.ResultProperties = (ProviderPropertyResult[])info.GetValue("ResultProperties", typeof(ProviderPropertyResult[]));
        }

        #endregion

    }
    #endregion

    #region UpdateRefObject

    [Serializable()]
    public sealed class UpdateRefObject : ISerializable
    {
        /// <summary>
        /// Gets directory
        /// </summary>
        [XmlElement("Directory")]
        public string Directory;
        /// <summary>
        /// Gets file references
        /// </summary>
        [XmlElement("Reference")]
        public FileReferenceIn[] Refs;
        /// <summary>
        /// Gets provider properties
        /// </summary>
        [XmlElement("Property")]
        public List<SerializableKeyValuePair<string, string>> Props;
        /// <summary>
        /// Gets expected exception
        /// </summary>
        [XmlElement("Exception")]
        public string Exception;
        /// <summary>
        /// Properties the provider is expected to return after the update. Each one is a repeated
        /// ResultProperties element.
        /// </summary>
        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties;

        /// <summary>
        /// A public parameterless constructor is required by XmlSerializer when reading test files.
        /// </summary>
        public UpdateRefObject()
        { }

        public UpdateRefObject(string path, FileReferenceIn[] references, List<SerializableKeyValuePair<string, string>> properties, string expectedException, ProviderPropertyResult[] resultProperties)
        {
            this.Directory = path;
            this.Refs = references;
            this.Props = properties;
            this.Exception = expectedException;
            this.ResultProperties = resultProperties;
        }

        #region ISerializable Members

        /// <summary>
        /// Used to serialize the object.
        /// </summary>	
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Directory", this.Directory, typeof(string));
            info.AddValue("Reference", this.Refs, typeof(FileReferenceIn[]));
            info.AddValue("Property", this.Props, typeof(List<SerializableKeyValuePair<string, string>>));
            info.AddValue("Exception", this.Exception, typeof(string));
            info.AddValue("ResultProperties", this.ResultProperties, typeof(ProviderPropertyResult[]));
        }

        /// <summary>
        /// Private deserialization constructor used by ISerializable-based formatters. Each key
        /// must match one written in GetObjectData.
        /// </summary>
        private UpdateRefObject(SerializationInfo info, StreamingContext context)
        {
            this.Directory = (string)info.GetValue("Directory", typeof(string));
            this.Props = (List<SerializableKeyValuePair<string, string>>)info.GetValue("Property", typeof(List<SerializableKeyValuePair<string, string>>));
            this.Refs = (FileReferenceIn[])info.GetValue("Reference", typeof(FileReferenceIn[]));
            this.Exception = (string)info.GetValue("Exception", typeof(string));
            this.ResultProperties = (ProviderPropertyResult[])info.GetValue("ResultProperties", typeof(ProviderPropertyResult[]));
        }

        #endregion
    }
    #endregion

    #region UpdatedRefResultObject

    [Serializable()]
    public sealed class UpdatedRefResultObjectList : ISerializable
    {
        /// <summary>
        /// Get Ref Object
        /// </summary>
        [XmlElement("UpdatedRefResultObject")]
        public UpdatedRefResultObject[] UpdatedRefResultObjs;
        /// <summary>
        /// Composed results are kept apart from plain reference results. Each item is a repeated
        /// sibling element.
        /// </summary>
        [XmlElement("UpdatedComposedRefResultObject")]
        public UpdatedComposedRefResultObject[] UpdatedComposedRefResultObjs;

        /// <summary>
        /// Both arrays are written under keys equal to their XML element names. Either array may be
        /// null when the file holds only one kind of result.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UpdatedRefResultObject", UpdatedRefResultObjs, typeof(UpdatedRefResultObject[]));
            info.AddValue("UpdatedComposedRefResultObject", UpdatedComposedRefResultObjs, typeof(UpdatedComposedRefResultObject[]));
        }
    }

    /// <summary>
    /// To serialize and deserialize informations to/from XML file
    /// </summary>
    [Serializable()]
    public sealed class UpdatedComposedRefResultObject : ISerializable
    {
        #region Public Properties

        /// <summary>
        /// Gets directory
        /// </summary>
        [XmlElement("Directory")]
        public string Directory;

        /// <summary>
        /// XmlElement on an array writes each item as a repeated sibling element named
        /// UpdatedComposedReferences, with no wrapping element.
        /// </summary>
        [XmlElement("UpdatedComposedReferences")]
        public ComposedFileReference[] UpdatedComposedFileReferences;

        #endregion

        /// <summary>
        /// Required by XmlSerializer, since this type has no other public constructor and fields
        /// are filled after creation.
        /// </summary>
        public UpdatedComposedRefResultObject()
        { }

        #region ISerializable Members

        /// <summary>
        /// Used to serialize the object.
        /// </summary>	
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Directory", this.Directory, typeof(string));
            // Must use the same key as the deserialization constructor reads.
            info.AddValue("UpdatedComposedFileReferences", this.UpdatedComposedFileReferences, typeof(ComposedFileReference[]));
        }

        /// <summary>
        /// The key for UpdatedComposedFileReferences is "UpdatedComposedFileReferences", which
        /// differs from the XML element "UpdatedComposedReferences". Only GetObjectData must use
        /// the same key.
        /// </summary>
        private UpdatedComposedRefResultObject(SerializationInfo info, StreamingContext context)
        {
            this.Directory = (string)info.GetValue("Directory", typeof(string));
            this.UpdatedComposedFileReferences = (ComposedFileReference[])info.GetValue("UpdatedComposedFileReferences", typeof(ComposedFileReference[]));
        }

        #endregion
    }

    /// <summary>
    /// To serialize and deserialize informations to/from XML file
    /// </summary>
    [Serializable()]
    public sealed class UpdatedRefResultObject : ISerializable
    {
        #region Public Properties

        /// <summary>
        /// Gets directory
        /// </summary>
        [XmlElement("Directory")]
        public string Directory;
        /// <summary>
        /// Gets provider name
        /// </summary>
        [XmlElement("ProviderName")]
        public string ProviderName;
        /// <summary>
        /// Gets updated file updated file references only return if offline updates succesfully
        /// </summary>
        [XmlElement("UpdatedReferences")]
        public UpdatedFileReference[] UpdatedFileReferences;
        /// <summary>
        /// Gets provider properties
        /// </summary>
        [XmlElement("Property")]
        public List<SerializableKeyValuePair<string, string>> Props;
        /// <summary>
        /// Gets expected exception
        /// </summary>
        [XmlElement("Exception")]
        public string Exception;
        /// <summary>
        /// Gets provider properties return after added.
        /// </summary>
        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties;

        #endregion

        /// <summary>
        /// Required by XmlSerializer, since this type has no other public constructor and fields
        /// are filled after creation.
        /// </summary>
        public UpdatedRefResultObject()
        { }

        #region ISerializable Members

        /// <summary>
        /// Used to serialize the object.
        /// </summary>	
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Directory", this.Directory, typeof(string));
            info.AddValue("ProviderName", this.ProviderName, typeof(string));
            // The key "UpdatedFileReferences" must stay equal to the one read in the
            // deserialization constructor. It is independent of the XML element name
            // "UpdatedReferences".
            info.AddValue("UpdatedFileReferences", this.UpdatedFileReferences, typeof(UpdatedFileReference[]));
            info.AddValue("Property", this.Props, typeof(List<SerializableKeyValuePair<string, string>>));
            info.AddValue("Exception", this.Exception, typeof(string));
            info.AddValue("ResultProperties", this.ResultProperties, typeof(ProviderPropertyResult[]));
        }

        /// <summary>
        /// Keys are matched by name, not order, so the read order may differ from the write order.
        /// The key for UpdatedFileReferences is "UpdatedFileReferences", while its XML element is
        /// "UpdatedReferences".
        /// </summary>
        private UpdatedRefResultObject(SerializationInfo info, StreamingContext context)
        {
            this.Directory = (string)info.GetValue("Directory", typeof(string));
            this.ProviderName = (string)info.GetValue("ProviderName", typeof(string));
            this.Props = (List<SerializableKeyValuePair<string, string>>)info.GetValue("Property", typeof(List<SerializableKeyValuePair<string, string>>));
            this.UpdatedFileReferences = (UpdatedFileReference[])info.GetValue("UpdatedFileReferences", typeof(UpdatedFileReference[]));
            this.Exception = (string)info.GetValue("Exception", typeof(string));
            this.ResultProperties = (ProviderPropertyResult[])info.GetValue("ResultProperties", typeof(ProviderPropertyResult[]));
        }

        #endregion
    }
    #endregion

    #region Public Variables
    [Serializable()]
    public struct PathObject
    {
        /// <summary>
        /// Gets file path
        /// </summary>
        [XmlElement("Name")]
        public string Name;
        /// <summary>
        /// Option to auto convert to absolute path or not
        /// </summary>
        [XmlElement("ConvertToAbsolute")]
        public bool? ConvertToAbsolute;

        /// <summary>
        /// convertToAbsolute defaults to null, meaning no choice was made, rather than false.
        /// </summary>
        public PathObject(string path, bool? convertToAbsolute = null)
        {
            Name = path;
            ConvertToAbsolute = convertToAbsolute;
        }
    }
    /// <summary>
    /// hold file info
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "FileReference")]
    public struct FileReference
    {
        /// <summary>
        /// Unique id of the file
        /// </summary>
        [XmlElement("RefID")]
        public string RefID;

        /// <summary>
        /// path of the file
        /// </summary>
        [XmlElement("Path")]
        public PathObject Path;

        /// <summary>
        /// Nullable, so a reference can have no stored path at all, as opposed to a PathObject with
        /// a null Name.
        /// </summary>
        [XmlElement("StoredPath")]
        public PathObject? StoredPath;

        /// <summary>
        /// provider to be used to retrieve all files 
        /// </summary>
        [XmlElement("OperationProviderId")]
        public byte[] OperationProviderId;
        /// <summary>
        /// Type of update support.
        /// </summary>
        [XmlElement("UpdateSupportedType")]
        public UpdateSupport? UpdateSupportedType;

        /// <summary>
        /// provider metadata for the file
        /// </summary>
        [XmlElement("Metadata")]
        public List<SerializableKeyValuePair<string, string>> Metadata;

        /// <summary>
        /// Every field of the struct must be assigned here, so any new field must be added to this
        /// constructor. The order of the assignments has no effect.
        /// </summary>
        public FileReference(string refId,
                             PathObject path,
                             PathObject? storedPath,
                             byte[] operationProviderId,
                             UpdateSupport? updateSupportType,
                             List<SerializableKeyValuePair<string, string>> metadata)
        {
            this.RefID = refId;
            this.Path = path;
            this.OperationProviderId = operationProviderId;
            this.StoredPath = storedPath;
            this.UpdateSupportedType = updateSupportType;
            this.Metadata = metadata;
        }
    }

    [Serializable()]
    [XmlType(TypeName = "FileReferenceIn")]
    public struct FileReferenceIn
    {
        /// <summary>
        /// Unique id of the file
        /// </summary>
        [XmlElement("RefID")]
        public string RefID;

        /// <summary>
        /// path of the file
        /// </summary>
        [XmlElement("Path")]
        public string Path;

        /// <summary>
        /// Option to auto convert to absolute path or not
        /// </summary>
        [XmlElement("ConvertToAbsolutePath")]
        public bool? ConvertToAbsolutePath;

        /// <summary>
        /// convertToAbsolutePath defaults to null, so omitting it records that no conversion option
        /// was given.
        /// </summary>
        public FileReferenceIn(string refId,
                               string path,
                               bool? convertToAbsolutePath = null)
        {
            this.RefID = refId;
            this.Path = path;
            this.ConvertToAbsolutePath = convertToAbsolutePath;
        }
    }

    [Serializable()]
    [XmlType(TypeName = "ComposedFileReference")]
    public struct ComposedFileReference
    {
        [XmlElement("CombinedRefID")]
        public string CombinedRefID;

        [XmlElement("Path")]
        public PathObject Path;

        /// <summary>
        /// Each ID is written as a repeated IDs element. These are the IDs combined under
        /// CombinedRefID.
        /// </summary>
        [XmlElement("IDs")]
        public string[] IDs;

        /// <summary>
        /// All three fields must be assigned, since this is a struct constructor.
        /// </summary>
        public ComposedFileReference(string combinedRefID,
                                     PathObject path,
                                     string[] iDs)
        {
            this.CombinedRefID = combinedRefID;
            this.Path = path;
            this.IDs = iDs;
        }
    }

    [Serializable()]
    [XmlType(TypeName = "ProviderResult")]
    public struct ProviderResult
    {
        /// <summary>
        /// A null Exception string is used when the provider is not expected to throw.
        /// </summary>
        [XmlElement("Exception")]
        public string Exception;

        [XmlElement("ProviderName")]
        public string ProviderName;

        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties;

        /// <summary>
        /// Being a struct, a ProviderResult is copied on assignment. The ResultProperties array
        /// inside it is shared between the copies, not duplicated.
        /// </summary>
        public ProviderResult(string exception, string providerName, ProviderPropertyResult[] resultProperties)
        {
            this.Exception = exception;
            this.ProviderName = providerName;
            this.ResultProperties = resultProperties;
        }
    }

    [Serializable()]
    [XmlType(TypeName = "UpdatedFileReference")]
    public struct UpdatedFileReference
    {
        /// <summary>
        /// The status of the opearation.
        /// </summary>
        [XmlElement("Status")]
        public OperationStatus Status;

        /// <summary>
        /// The operation description.
        /// </summary>
        [XmlElement("Description")]
        public string Description;

        /// <summary>
        /// The exception is held as a string, so the test data can name the exception expected for
        /// this reference.
        /// </summary>
        [XmlElement("Exception")]
        public string Exception;

        /// <summary>
        /// The updated file references.
        /// </summary>
        [XmlElement("FileReferences")]
        public FileReference FileReferences;

        /// <summary>
        /// Every field of the struct must be assigned here. FileReferences holds one FileReference,
        /// despite the plural name.
        /// </summary>
        public UpdatedFileReference(OperationStatus status, string description, string exception, FileReference fileReferences)
        {
            this.Status = status;
            this.Description = description;
            this.Exception = exception;
            this.FileReferences = fileReferences;
        }
    }
    #endregion
}
