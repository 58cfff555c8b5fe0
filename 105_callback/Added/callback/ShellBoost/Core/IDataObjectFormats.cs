namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Receives data object formats: a clipboard format and its bytes.
    /// </summary>
    public interface IDataObjectFormats
    {
        void SetFormat(int format, byte[] bytes);
    }
}
