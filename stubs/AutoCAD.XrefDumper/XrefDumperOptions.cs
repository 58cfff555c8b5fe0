// Stand-in for AutoCAD.XrefDumper.XrefDumperOptions: where the dumper program is and what it extracts.
namespace AutoCAD.XrefDumper
{
    public sealed class XrefDumperOptions
    {
        public string XrefDumperPath { get; set; }
        public bool ExtractInventorDrawings { get; set; }
    }
}
