using MediatR;

namespace Melvitia.RemoteFileSystem.Forma.Notifications;

/// <summary>
/// Event to indicate that a file sync operation has commenced.
/// </summary>
/// <seealso cref="INotification" />
public class FileSyncCommenced
    : INotification
{
}
