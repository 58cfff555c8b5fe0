/*
 * Reports, for each reference id, the resulting FileState and an error message.
 */
namespace DBXEngineWrapper
{
    public interface IErrorInfo
    {
        public string GetRefId();
        public FileState GetFileState();
        public string GetErrorMsg();
    }
}
