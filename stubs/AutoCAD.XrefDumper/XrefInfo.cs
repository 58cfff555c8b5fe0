// Stand-in for the dumper's record of one reference.
namespace AutoCAD.XrefDumper
{
    public sealed class XrefInfo : IXrefInfo
    {
        public string XrefId { get; set; }
        public string Path { get; set; }
        public XrefType Type { get; set; }
        public bool? IsOverlay { get; set; }
    }
}
