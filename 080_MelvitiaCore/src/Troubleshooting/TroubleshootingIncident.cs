/*
 * Base incident holding only a name, which scan incidents set to their path.
 */
namespace Melvitia.Core.Troubleshooting
{
    internal class TroubleshootingIncident : ITroubleshootingIncident
    {
        public TroubleshootingIncident(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
