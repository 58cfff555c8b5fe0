using System.Collections.Generic;

namespace Melvitia.Core.Troubleshooting
{
    /// <summary>A group of troubleshooting incidents.</summary>
    public interface ITroubleshootingCategory
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        IEnumerable<ITroubleshootingIncident> Incidents { get; }
    }
}
