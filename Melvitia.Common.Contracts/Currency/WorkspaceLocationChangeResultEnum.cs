namespace Melvitia.Common.Contracts.Currency;

public enum WorkspaceLocationChangeResultEnum
{
    Success,
    NotChangingWorkspaceLocation,
    InvalidExistingWorkspace,
    InvalidPendingWorkspace,
    WorkspaceLocationIsManagedAndAlreadyHasCorrectData,
    WorkspaceLocationIsManagedAndHasAnExistingWorkspace,
    PathTooLong,
    DirectoryNotFound,
    NotFixedDrive,
    AccessDenied,
    DefaultLocationInUse,
    CurrentLocationInUse,
    UnableToDeleteInstanceXml,
    RestartRequired,
    Offline,
    DirectoryJunction,
    NotEmpty,
    HasSubscriptions,
    Cancelled,
    InvalidPath,
    RequiresAdminFlowInstructions,
    RequiresAdministrator,
    AdminOverridePendingRestart,
    VirtualDriveError,
    // The server core answers NoChange where the tray asks for NotChangingWorkspaceLocation: one value.
    NoChange = NotChangingWorkspaceLocation,
    // The tray's startup presenter asks for the admin instructions under the name the converter shows as RequiresAdminFlowInstructions.
    AdminChangeWorkspaceLocationInstructions = RequiresAdminFlowInstructions,
    // The server core's workspace location manager answers under these names where the tray's result converter
    // shows each state's message under the other: one value each.
    PathTooLongException = PathTooLong,
    PathIsNotFixedDrive = NotFixedDrive,
    UnauthorizedAccessException = AccessDenied,
    ArgumentException = InvalidPath,
    PendingWorkspaceIsDirectoryJunction = DirectoryJunction,
    WorkspaceDirectoryIsNotEmpty = NotEmpty,
    OfflineMode = Offline,
    UnsyncedDataInWorkspace = RestartRequired,
    AdminOverride = RequiresAdministrator,
    CurrentWorkspaceIsUnreachableDirectory = DefaultLocationInUse,
    CurrentWorkspaceIsInaccessibleDirectory = CurrentLocationInUse,
    ExceptionCaught = UnableToDeleteInstanceXml,
}
