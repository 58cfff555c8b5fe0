/*
 * Plain mutable pair of source and relative path describing one mapping.
 */
namespace Melvitia.Server.Core.Configuration
{
    internal class Mapping : IMapping
    {
        public string Source { get; set; }

        public string RelativePath { get; set; }
    }
}
