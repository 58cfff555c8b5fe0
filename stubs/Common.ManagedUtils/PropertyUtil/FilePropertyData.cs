// Stand-in for Common.ManagedUtils.PropertyUtil.FilePropertyData (plain record of one CAD file property).
using JALVIREX.AddIns.Contracts;

namespace Common.ManagedUtils.PropertyUtil
{
    public sealed class FilePropertyData : IFilePropertyData
    {
        public FilePropertyData(string propertySetId, string propertyId, string name, DataTypeEnum dataType, object propertyValue)
        {
            PropertySetId = propertySetId;
            PropertyId = propertyId;
            PropertyName = name;
            DataType = dataType;
            PropertyValue = propertyValue;
        }

        public string PropertySetId { get; }
        public string PropertyId { get; }
        public string PropertyName { get; }
        public DataTypeEnum DataType { get; }
        public object PropertyValue { get; }
    }
}
