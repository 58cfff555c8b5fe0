using MediatR;

namespace Melvitia.RemoteFileSystem.Forma.Notifications;

/// <summary>
/// Event to indicate that a folder sync operation has commenced.
/// </summary>
/// <seealso cref="MediatR.INotification" />
public class FolderSyncCommenced
    : INotification
{
}
