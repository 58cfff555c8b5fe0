/*
 * Exposes a NetStandard CreateCustomPropDefObject under this namespace: every property forwards
 * its get and set to one inner instance, and the XmlElement names set the XML layout.
 * ISerializable calls are handed to the inner object's GetObjectData, so XML and binary forms both
 * reflect the same stored state.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.Utils;

namespace JALVIREX.SDK.UnitTest.DataType
{
    [Serializable]
    public sealed class CreateCustomPropDefObject : ISerializable
    {
        /// <summary>
        /// This is the only holder of state. It is readonly, so it is created once with the
        /// wrapper, and the properties change only its members.
        /// </summary>
        private readonly NetStandard.DataType.CreateCustomPropDefObject _impl = new NetStandard.DataType.CreateCustomPropDefObject();

        public CreateCustomPropDefObject()
        {
        }

        /// <summary>
        /// Assigns through the properties, so each argument ends up in _impl. Null strings and a
        /// null val are stored as given.
        /// </summary>
        public CreateCustomPropDefObject(string path, string displayName, DataTypeEnum dataType, object val,
            string exception)
        {
            FilePath = path;
            PropDisplayName = displayName;
            PropertyDataType = dataType;
            Value = val;
            Exception = exception;
        }

        [XmlElement("FilePath")]
        public string FilePath
        {
            get => _impl.FilePath;
            set => _impl.FilePath = value;
        }

        [XmlElement("PropDisplayName")]
        public string PropDisplayName
        {
            get => _impl.PropDisplayName;
            set => _impl.PropDisplayName = value;
        }

        [XmlElement("PropertyDataType")]
        public DataTypeEnum PropertyDataType
        {
            get => _impl.PropertyDataType;
            set => _impl.PropertyDataType = value;
        }

        [XmlElement("Exception")]
        public string Exception
        {
            get => _impl.Exception;
            set => _impl.Exception = value;
        }

        [XmlElement("Value")]
        public object Value
        {
            get => _impl.Value;
            set => _impl.Value = value;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            _impl.GetObjectData(info, context);
        }
    }
}
