// Stand-in for one dependency (xref, image, font, plot style...) that the engine finds in a drawing.
namespace DBXEngine
{
    public sealed class DwgDependency
    {
        public string RefId { get; set; }
        public string Kind { get; set; }
        public bool IsOverlay { get; set; }
        public bool SupportRepath { get; set; }
        public string SavedPath { get; set; }
    }
}
