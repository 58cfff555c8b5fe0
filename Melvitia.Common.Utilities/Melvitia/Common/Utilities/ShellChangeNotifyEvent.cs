namespace Melvitia.Common.Utilities;

/// <summary>The shell change events (SHCNE_*) the product reports to Explorer.</summary>
public enum ShellChangeNotifyEvent
{
    RenameItem = 0x00000001,
    Create = 0x00000002,
    Delete = 0x00000004,
    MkDir = 0x00000008,
    RmDir = 0x00000010,
    Attributes = 0x00000800,
    UpdateDir = 0x00001000,
    UpdateItem = 0x00002000,
    RenameFolder = 0x00020000,
    UpdateImage = 0x00008000,
    AssocChanged = 0x08000000
}
