/*
 * Read-only view of one attention response. It copies the id, display name and default flag from
 * the response at construction and keeps the parent incident. It also exposes the command whose
 * handler expects this object as its parameter, so that Parent and Id can be passed on to the
 * attention manager.
 */
using System.Windows.Input;
using Autodesk.Extensions;
using Melvitia.Core.AttentionManager;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.AttentionNotification
{
    internal class DisplayAttentionIncidentResponse : IDisplayAttentionIncidentResponse
    {
        public DisplayAttentionIncidentResponse(IAttentionResponse response, IAttentionIncident parent, ICommand processAttentionResponseCommand)
        {
            Check.IsNotNull(response, nameof(response));
            Check.IsNotNull(parent, nameof(parent));
            Check.IsNotNull(processAttentionResponseCommand, nameof(processAttentionResponseCommand));
            Id = response.Id;
            DisplayName = response.DisplayName;
            Parent = parent;
            IsDefault = response.IsDefault;
            ProcessAttentionIncidentResponseCommand = processAttentionResponseCommand;
        }

        public ICommand ProcessAttentionIncidentResponseCommand { get; }

        public string Id { get; }

        public string DisplayName { get; }

        public IAttentionIncident Parent { get; }

        public bool IsDefault { get; }
    }
}
