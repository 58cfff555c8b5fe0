/*
 * Records the outcome of repathing one reference: its ref id, the resulting FileState and a
 * message, which is empty on success or when no change is needed. FileReferenceManager makes one
 * per dependent.
 */
using DBXEngineWrapper;

#nullable disable
namespace DBXEngineWrapper
{
  public sealed class ErrorInfo : IErrorInfo
  {
    private string m_refId;
    private FileState m_fileState;
    private string m_errorMsg;

    public ErrorInfo(string refId, FileState updRefState, string errMsg)
    {
      this.m_refId = refId;
      this.m_fileState = updRefState;
      this.m_errorMsg = errMsg;
    }

    public string GetRefId() => this.m_refId;

    public FileState GetFileState() => this.m_fileState;

    public string GetErrorMsg() => this.m_errorMsg;
  }
}
