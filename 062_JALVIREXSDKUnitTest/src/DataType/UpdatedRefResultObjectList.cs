using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// Represents the processed result when a Reference Processor is invoked to perform update/refersh operation
    /// on list of reference files.
    /// </summary>
    [Serializable]
    public sealed class UpdatedRefResultObjectList : ISerializable
    {
        /// <summary>
        /// Processed result after applying the requested operation on the passed array of reference files.
        /// </summary>
        [XmlElement("UpdatedRefResultObject")]
        public UpdatedRefResultObject[] UpdatedRefResultObjs
        {
            // Like UpdateRefObject, arrays are rebuilt on each get, but the wrappers share the
            // portable elements rather than copying them.
            get => _impl.UpdatedRefResultObjs != null
                ? Array.ConvertAll(_impl.UpdatedRefResultObjs,
                    x => new UpdatedRefResultObject {InternalImpl = x})
                : null;
            // A null element in the array would throw here when InternalImpl is read from it.
            set => _impl.UpdatedRefResultObjs = value == null
                ? null
                : Array.ConvertAll(value, x => x.InternalImpl);
        }

        /// <summary>
        /// Gets or sets processed result after applying the requested operation on the passed array of reference files specific to Composed File provider.
        /// </summary>
        [XmlElement("UpdatedComposedRefResultObject")]
        public UpdatedComposedRefResultObject[] UpdatedComposedRefResultObjs
        {
            get => _impl.UpdatedComposedRefResultObjs != null
                ? Array.ConvertAll(_impl.UpdatedComposedRefResultObjs, 
                    x => new UpdatedComposedRefResultObject {InternalImpl = x})
                : null;
            set => _impl.UpdatedComposedRefResultObjs = value == null
                ? null
                : Array.ConvertAll(value, x => x.InternalImpl);
        }
        
        /// <summary>
        /// Serialized data comes entirely from the portable list object.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            _impl.GetObjectData(info, context);
        }

        /// <summary>
        /// Readonly and private, unlike the other wrappers, so this list cannot be rewrapped from
        /// an existing portable object.
        /// </summary>
        private readonly NetStandard.DataType.UpdatedRefResultObjectList _impl =
            new NetStandard.DataType.UpdatedRefResultObjectList();

        /// <summary>
        /// Required by XmlSerializer.
        /// </summary>
        public UpdatedRefResultObjectList()
        {
        }

        /// <summary>
        /// Reads back what GetObjectData wrote: both portable arrays, under the portable list's
        /// keys.
        /// </summary>
        private UpdatedRefResultObjectList(SerializationInfo info, StreamingContext context)
        {
            _impl.UpdatedRefResultObjs = (NetStandard.DataType.UpdatedRefResultObject[])info.GetValue("UpdatedRefResultObject", typeof(NetStandard.DataType.UpdatedRefResultObject[]));
            _impl.UpdatedComposedRefResultObjs = (NetStandard.DataType.UpdatedComposedRefResultObject[])info.GetValue("UpdatedComposedRefResultObject", typeof(NetStandard.DataType.UpdatedComposedRefResultObject[]));
        }
    }
}
