using System;
using System.Collections.Generic;

namespace Melvitia.Core.AttentionManager
{
    /// <summary>
    /// Collects attention incidents from all sources and forwards the user's responses.
    /// </summary>
    public interface IAttentionManager
    {
        /// <summary>
        /// Enumerates all attention incidents currently available.
        /// </summary>
        IEnumerable<IAttentionIncident> GetAttentionIncidents();

        /// <summary>
        /// Enumerates all attention incidents which are presented as a dialog.
        /// </summary>
        IEnumerable<IDialogAttentionIncident> GetDialogAttentionIncidents();

        /// <summary>
        /// Processes the response chosen by the user for the given incident.
        /// </summary>
        /// <param name="incident">The incident.</param>
        /// <param name="responseId">The id of the chosen response.</param>
        void ProcessAttentionResponse(IAttentionIncident incident, string responseId);

        /// <summary>
        /// Initializes the attention incidents.
        /// </summary>
        void InitializeAttentionIncidents();

        /// <summary>
        /// Raised when the attention status changes.
        /// </summary>
        event EventHandler AttentionStatusChanged;
    }
}
