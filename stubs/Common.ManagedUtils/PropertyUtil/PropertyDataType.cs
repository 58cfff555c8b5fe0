// Stand-in for Common.ManagedUtils.PropertyUtil.PropertyDataType (CAD property data type; same order as DataTypeEnum).
namespace Common.ManagedUtils.PropertyUtil
{
    public enum PropertyDataType
    {
        Bool,
        Numeric,
        String,
        DateTime,
        Image
    }
}
