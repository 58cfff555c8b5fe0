// Stand-in for AutoCAD.XrefDumper.IXrefDumper: streams the references of a drawing.
using System.Collections.Generic;

namespace AutoCAD.XrefDumper
{
    public interface IXrefDumper
    {
        IAsyncEnumerable<IXrefInfo> GetXrefsAsync(string fileName);
    }
}
