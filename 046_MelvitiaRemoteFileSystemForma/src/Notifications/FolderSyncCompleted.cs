using MediatR;
namespace Melvitia.RemoteFileSystem.Forma.Notifications;

/// <summary>
/// Event to indicate that a folder sync operation has completed.
/// </summary>
/// <seealso cref="MediatR.INotification" />
public class FolderSyncCompleted
    : INotification
{
}
