using Melvitia.Core.AttentionManager;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.AttentionNotification
{
    internal interface IDisplayAttentionIncident
    {
        /// <summary>
        /// This icon could be shared among other wrapper objects in the downstream chain. We do not dispose it ourselves.
        /// </summary>
        BitmapSource Icon { get; }
        /// <summary>
        /// Answers the user can give; at most one is meant to be the default.
        /// </summary>
        IEnumerable<IDisplayAttentionIncidentResponse> Responses { get; }
        IDialogAttentionIncident AttentionIncident { get; }
    }
}
