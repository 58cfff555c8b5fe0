/*
 * Reports the write result for one property: its set and property ids, data type,
 * PropertyUpdateStatus, message and value.
 */
using Common.ManagedUtils.PropertyUtil;

namespace DBXEngineWrapper
{
    public interface IUpdatedFileProperty
    {
        string GetPropSetId();
        string GetPropId();
        PropertyDataType GetDataType();
        PropertyUpdateStatus GetStatus();
        string GetMessage();
        object GetData();
    }
}
