// Stand-in for Common.ManagedUtils.PropertyUtil.IFilePropertyData (one property read from or written to a CAD file).
using JALVIREX.AddIns.Contracts;

namespace Common.ManagedUtils.PropertyUtil
{
    public interface IFilePropertyData
    {
        string PropertySetId { get; }
        string PropertyId { get; }
        string PropertyName { get; }
        DataTypeEnum DataType { get; }
        object PropertyValue { get; }
    }
}
