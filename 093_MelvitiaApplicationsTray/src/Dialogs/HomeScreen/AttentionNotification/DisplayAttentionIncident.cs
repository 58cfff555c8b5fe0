/*
 * Wraps a dialog attention incident for display, with its icon and its responses, each response
 * bound to the shared command. Responses is a deferred LINQ projection, so every enumeration
 * builds new response wrappers. An icon type other than DeleteNotification makes the constructor
 * throw InvalidEnumArgumentException.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.AttentionManager;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.AttentionNotification
{
    internal class DisplayAttentionIncident : IDisplayAttentionIncident
    {
        public DisplayAttentionIncident(IDialogAttentionIncident incident, ICommand processAttentionResponseCommand)
        {
            Check.IsNotNull(incident, nameof(incident));
            Check.IsNotNull(processAttentionResponseCommand, nameof(processAttentionResponseCommand));
            Responses = incident.Responses.Select(x =>
                new DisplayAttentionIncidentResponse(x, incident, processAttentionResponseCommand));
            Icon = GetAttentionIcon(incident.Icon);
            AttentionIncident = incident;
        }

        public BitmapSource Icon { get; }

        public IEnumerable<IDisplayAttentionIncidentResponse> Responses { get; }

        public IDialogAttentionIncident AttentionIncident { get; }

        private static BitmapSource GetAttentionIcon(AttentionIconType type)
        {
            switch (type)
            {
                case AttentionIconType.DeleteNotification:
                    return Resources.TrashBin.ToBitmapSource();
                default:
                    // Reached for every icon type except DeleteNotification. An incident using any
                    // other type cannot be shown until it has a case here.
                    throw new InvalidEnumArgumentException();
            }
        }
    }
}
