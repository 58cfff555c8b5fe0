// Stand-in for AutoCAD.XrefDumper.XrefType: the kind of an external reference the dumper reports.
namespace AutoCAD.XrefDumper
{
    public enum XrefType
    {
        Dwg,
        Image,
        Dwf,
        Dgn,
        Pdf,
        Drawing,
        Model,
        Font,
        PlotConfig,
        Photometry,
        MaterialTexture
    }
}
