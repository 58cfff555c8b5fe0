using Melvitia.Core.AttentionManager;
using System.Collections.Generic;

namespace Melvitia.Core.AttentionIncidentManager
{
    /// <summary>
    /// Defines the interface class for an attention source used to represent attention incidents to be used throughout the system
    /// to inform the user that something needs their attention.
    /// </summary>
    public interface IAttentionSource
    {
        /// <summary>
        /// Enumerates all attention incidents currently available in this source.
        /// </summary>
        IEnumerable<IAttentionIncident> GetAttentionIncidents();


        /// <summary>
        /// Sets the attention response for a given incident based on a given responseId.  This either should naturally
        /// correspond to mapping responseId -> IAttentionResponse as an enum value, or likely require a lookup through some
        /// internal structure to perform that mapping.
        /// </summary>
        /// <param name="incident"></param>
        /// <param name="responseId"></param>
        void ProcessAttentionResponse(IAttentionIncident incident, string responseId);


        /// <summary>
        /// Wire up to this event handler to receive notifications when the set of attention incidents is changed.
        /// </summary>
        event System.EventHandler<System.EventArgs> AttentionSourceUpdated;
    }
}
