/*
 * One response option to an attention incident: an id, a display name, the incident it belongs to,
 * and whether it is the default.
 */
using Melvitia.Core.AttentionManager;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.AttentionNotification
{
    internal interface IDisplayAttentionIncidentResponse
    {
        string Id { get; }
        string DisplayName { get; }
        IAttentionIncident Parent { get; }
        bool IsDefault { get; }
    }
}
