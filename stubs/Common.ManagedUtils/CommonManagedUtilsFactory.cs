// Stand-in for Common.ManagedUtils.CommonManagedUtilsFactory: makes the property records that the file readers hand back.
using Common.ManagedUtils.PropertyUtil;
using JALVIREX.AddIns.Contracts;

namespace Common.ManagedUtils
{
    public class CommonManagedUtilsFactory
    {
        public virtual IFilePropertyData CreateFilePropertyData(string propertySetId, string propertyId, string name, DataTypeEnum dataType, object propertyValue)
            => new FilePropertyData(propertySetId, propertyId, name, dataType, propertyValue);
    }
}
