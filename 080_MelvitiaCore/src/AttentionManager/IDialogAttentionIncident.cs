using System.Collections.Generic;

namespace Melvitia.Core.AttentionManager
{
    /// <summary>
    /// An attention incident which is presented as a dialog with a set of responses.
    /// </summary>
    public interface IDialogAttentionIncident : IAttentionIncident
    {
        /// <summary>
        /// Icon of the dialog.
        /// </summary>
        AttentionIconType Icon { get; }

        /// <summary>
        /// Responses available to the user.
        /// </summary>
        IEnumerable<IAttentionResponse> Responses { get; }

        /// <summary>
        /// True if the incident has been answered.
        /// </summary>
        bool Answered { get; }
    }
}
