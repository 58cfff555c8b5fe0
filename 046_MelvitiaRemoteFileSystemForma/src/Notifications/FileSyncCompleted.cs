using MediatR;
namespace Melvitia.RemoteFileSystem.Forma.Notifications;

/// <summary>
/// Event to indicate that a file sync operation has completed.
/// </summary>
/// <seealso cref="INotification" />
public class FileSyncCompleted
    : INotification
{
}
