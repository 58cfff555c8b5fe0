/*
 * Records which kind of static message is shown, plus the drive name or error text that some kinds
 * carry; ViewModel sets it alongside the displayed message.
 */
namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal sealed class UdaStaticMessage
    {
        public UdaStaticMessage(StaticMessageKind kind, string? driveName = null, string? errorMessage = null)
        {
            Kind = kind;
            DriveName = driveName;
            ErrorMessage = errorMessage;
        }

        public StaticMessageKind Kind { get; }

        public string? DriveName { get; }

        public string? ErrorMessage { get; }
    }
}
