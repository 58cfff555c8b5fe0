namespace Melvitia.Common.Contracts.FileSystem.Common;

public enum ReadOnlyOption
{
    SetReadOnly,
    Restore,
    DontRestore,
}
