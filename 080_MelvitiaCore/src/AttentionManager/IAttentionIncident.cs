using System;

namespace Melvitia.Core.AttentionManager
{
    /// <summary>
    /// Something that needs the attention of the user.
    /// </summary>
    public interface IAttentionIncident
    {
        /// <summary>
        /// Title of the incident.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Description of the incident.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Drive type the incident belongs to.
        /// </summary>
        string DriveType { get; }

        /// <summary>
        /// Time the incident was created.
        /// </summary>
        DateTime CreateTime { get; }
    }
}
