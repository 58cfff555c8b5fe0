namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The prepared desktop notifications that the program can show by name.</summary>
public enum DesktopNotificationType
{
    MoveOrRenameToAnotherDrive,
    FolderMoveOutErrorOnDesktop = MoveOrRenameToAnotherDrive,
}
