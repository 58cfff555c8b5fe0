namespace callback.ShellBoost.Core.Ipc
{
    /// <summary>
    /// An object that gives the value to store in an IPC dictionary in its place.
    /// </summary>
    public interface IIpcDictionaryConvertible
    {
        object Convert();
    }
}
