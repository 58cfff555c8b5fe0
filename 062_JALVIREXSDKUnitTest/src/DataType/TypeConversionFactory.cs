/*
 * Converts each unit-test data type to and from the NetStandard type of the same name, one field
 * at a time, so the wrapper classes can keep a NetStandard object as storage and expose these
 * types. Each type has a FromNetStandard and ToNetStandard overload, picked by argument type.
 * Composite types call the overloads for their nested parts. Null nullable or reference members
 * stay null instead of being converted.
 */
using System;
using System.Linq;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;

namespace JALVIREX.SDK.UnitTest.DataType
{
    internal static class TypeConversionFactory
    {
        /// <summary>
        /// Generic pair conversion that copies Key and Value. The FileReference overloads apply it
        /// to each metadata entry.
        /// </summary>
        public static Utils.SerializableKeyValuePair<K,V> FromNetStandard<K,V>(NetStandard.Utils.SerializableKeyValuePair<K,V> source) => new Utils.SerializableKeyValuePair<K,V>(source.Key, source.Value);
        public static NetStandard.Utils.SerializableKeyValuePair<K,V> ToNetStandard<K,V>(Utils.SerializableKeyValuePair<K,V> source) => new NetStandard.Utils.SerializableKeyValuePair<K,V>(source.Key, source.Value);

        /// <summary>
        /// All fourteen values are passed by position, so the argument order must match the order
        /// of the constructor's parameters on both sides.
        /// </summary>
        public static FileProperty
            FromNetStandard(NetStandard.DataType.FileProperty source) => new FileProperty(source.PropId, source.PropSetId, source.PropertyDataType, source.Value,
                source.Name, source.DisplayName, source.ReadWrite, source.CanRemove, source.CanCreateNew,
                source.Classification, source.GlobalKey, source.Tag, source.ProviderId, source.IsDefined);
        public static NetStandard.DataType.FileProperty ToNetStandard(FileProperty source)       => new NetStandard.DataType.FileProperty(
            source.PropId, source.PropSetId, source.PropertyDataType, source.Value,
            source.Name, source.DisplayName, source.ReadWrite, source.CanRemove, source.CanCreateNew,
            source.Classification, source.GlobalKey, source.Tag, source.ProviderId, source.IsDefined);

        public static FilePropertyIn
            FromNetStandard(NetStandard.DataType.FilePropertyIn source) => new FilePropertyIn(source.PropId, source.PropSetId, source.PropertyDataType, source.Value);
        public static NetStandard.DataType.FilePropertyIn ToNetStandard(FilePropertyIn source)       => new NetStandard.DataType.FilePropertyIn(source.PropId, source.PropSetId, source.PropertyDataType, source.Value);

        /// <summary>
        /// The nested FileProp goes through the FileProperty overload. Status, Description and
        /// Exception are passed unchanged.
        /// </summary>
        public static UpdatedFileProperty
            FromNetStandard(NetStandard.DataType.UpdatedFileProperty source) => new UpdatedFileProperty(source.Status, source.Description, source.Exception, FromNetStandard(source.FileProp));
        public static NetStandard.DataType.UpdatedFileProperty ToNetStandard(UpdatedFileProperty source)       => new NetStandard.DataType.UpdatedFileProperty(source.Status, source.Description, source.Exception, ToNetStandard(source.FileProp));

        public static PathObject
            FromNetStandard(NetStandard.DataType.PathObject source) => new PathObject(source.Name, source.ConvertToAbsolute);
        public static NetStandard.DataType.PathObject ToNetStandard(PathObject source)       => new NetStandard.DataType.PathObject(source.Name, source.ConvertToAbsolute);

        /// <summary>
        /// The cast to a nullable PathObject gives both branches of the conditional one type. A
        /// null StoredPath stays null, and otherwise its Value is converted. A null Metadata stays
        /// null, and otherwise a new list is built, so a source with two pairs gives a new list of
        /// two converted pairs.
        /// </summary>
        public static FileReference
            FromNetStandard(NetStandard.DataType.FileReference source) => new FileReference(source.RefID, FromNetStandard(source.Path), source.StoredPath == null ? (System.Nullable<PathObject>)null : FromNetStandard(source.StoredPath.Value), source.OperationProviderId, source.UpdateSupportedType, source.Metadata == null ? null : new System.Collections.Generic.List<Utils.SerializableKeyValuePair<string, string>>(source.Metadata.Select(x => FromNetStandard<string, string>(x))));
        public static NetStandard.DataType.FileReference ToNetStandard(FileReference source)       => new NetStandard.DataType.FileReference(source.RefID, ToNetStandard(source.Path), source.StoredPath == null ? (System.Nullable<NetStandard.DataType.PathObject>)null : ToNetStandard(source.StoredPath.Value), source.OperationProviderId, source.UpdateSupportedType, source.Metadata == null ? null : new System.Collections.Generic.List<NetStandard.Utils.SerializableKeyValuePair<string, string>>(source.Metadata.Select(x => ToNetStandard<string, string>(x))));

        public static FileReferenceIn
            FromNetStandard(NetStandard.DataType.FileReferenceIn source) => new FileReferenceIn(source.RefID, source.Path, source.ConvertToAbsolutePath);
        public static NetStandard.DataType.FileReferenceIn ToNetStandard(FileReferenceIn source)       => new NetStandard.DataType.FileReferenceIn(source.RefID, source.Path, source.ConvertToAbsolutePath);

        /// <summary>
        /// Only Path is converted. The IDs array is passed as it is, not converted element by
        /// element.
        /// </summary>
        public static ComposedFileReference
            FromNetStandard(NetStandard.DataType.ComposedFileReference source) => new ComposedFileReference(source.CombinedRefID, FromNetStandard(source.Path), source.IDs);
        public static NetStandard.DataType.ComposedFileReference ToNetStandard(ComposedFileReference source)       => new NetStandard.DataType.ComposedFileReference(source.CombinedRefID, ToNetStandard(source.Path), source.IDs);

        /// <summary>
        /// ProviderPropertyResult has no conversion overload here. Each NetStandard item is wrapped
        /// in a new ProviderPropertyResult with its InternalImpl set to that item, and
        /// ToNetStandard reads InternalImpl back out. A null array stays null, and an empty array
        /// gives an empty array.
        /// </summary>
        public static ProviderResult
            FromNetStandard(NetStandard.DataType.ProviderResult source) => new ProviderResult(source.Exception, source.ProviderName, source.ResultProperties == null ? null : Array.ConvertAll(source.ResultProperties, (x => new ProviderPropertyResult {InternalImpl = x})));
        public static NetStandard.DataType.ProviderResult ToNetStandard(ProviderResult source)       => new NetStandard.DataType.ProviderResult(source.Exception, source.ProviderName, source.ResultProperties == null ? null : Array.ConvertAll(source.ResultProperties, x => {
            return x.InternalImpl;
        }));

        /// <summary>
        /// FileReferences is a struct, so it is always converted through the FileReference
        /// overload, which handles its nullable and null members.
        /// </summary>
        public static UpdatedFileReference
            FromNetStandard(NetStandard.DataType.UpdatedFileReference source) => new UpdatedFileReference(source.Status, source.Description, source.Exception, FromNetStandard(source.FileReferences));
        public static NetStandard.DataType.UpdatedFileReference ToNetStandard(UpdatedFileReference source)       => new NetStandard.DataType.UpdatedFileReference(source.Status, source.Description, source.Exception, ToNetStandard(source.FileReferences));
    }
}
