// Stand-in for AutoCAD.XrefDumper.IXrefInfo: one reference the dumper reports. XrefId is null for an
// Inventor drawing extracted from the file (Path then names the extracted copy).
namespace AutoCAD.XrefDumper
{
    public interface IXrefInfo
    {
        string XrefId { get; }
        string Path { get; }
        XrefType Type { get; }
        bool? IsOverlay { get; }
    }
}
