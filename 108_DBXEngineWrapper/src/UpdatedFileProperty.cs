/*
 * Records the result of one property update: set id, property id, data type, status, message and
 * the value as the caller supplied it. All fields are set only in the constructor and read through
 * getters.
 */
using PropertyUtil = Common.ManagedUtils.PropertyUtil;
using DBXEngineWrapper;

#nullable disable
namespace DBXEngineWrapper
{
  public sealed class UpdatedFileProperty : IUpdatedFileProperty
  {
    private string m_propSetId;
    private string m_propId;
    private PropertyUtil.PropertyDataType m_dataType;
    private PropertyUpdateStatus m_status;
    private string m_message;
    /// <summary>
    /// FilePropertyManager stores the caller's original value here, not the invariant-culture text
    /// it compares and writes.
    /// </summary>
    private object m_data;

    public UpdatedFileProperty(

    #nullable enable
    string propSetId, string propId, PropertyUtil.PropertyDataType dataType, PropertyUpdateStatus status, string message, object data)
    {
      this.m_propSetId = propSetId;
      this.m_propId = propId;
      this.m_dataType = dataType;
      this.m_status = status;
      this.m_message = message;
      this.m_data = data;
    }

    public string GetPropSetId() => this.m_propSetId;

    public string GetPropId() => this.m_propId;

    public PropertyUtil.PropertyDataType GetDataType() => this.m_dataType;

    public PropertyUpdateStatus GetStatus() => this.m_status;

    public string GetMessage() => this.m_message;

    public object GetData() => this.m_data;
  }
}
