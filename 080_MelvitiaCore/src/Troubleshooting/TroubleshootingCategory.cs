/*
 * Holds a category's id, display name, description and incident sequence exactly as passed in; the
 * sequence is kept by reference, not copied.
 */
using System.Collections.Generic;

namespace Melvitia.Core.Troubleshooting
{
    internal class TroubleshootingCategory : ITroubleshootingCategory
    {
        internal TroubleshootingCategory(string id, string name, string description, IEnumerable<ITroubleshootingIncident> incidents)
        {
            Id = id;
            Name = name;
            Description = description;
            Incidents = incidents;
        }

        public string Id { get; }
        public string Description { get; }
        public string Name { get; }
        public IEnumerable<ITroubleshootingIncident> Incidents { get; }
    }
}
