// Stand-in for the AcXrefDumper.exe client. Instead of running the program it reads the stand-in
// drawing text ("XREF <refId>|<kind>|<overlay 0/1>|<repath 0/1>|<path>" lines, as the DBXEngine
// stand-in writes them); kind "Inventor" is an embedded Inventor drawing, reported without id and,
// when ExtractInventorDrawings is set, extracted next to the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace AutoCAD.XrefDumper
{
    public sealed class XrefDumper : IXrefDumper
    {
        private readonly XrefDumperOptions _options;

        public XrefDumper(IOptions<XrefDumperOptions> options) => _options = options.Value;

        public async IAsyncEnumerable<IXrefInfo> GetXrefsAsync(string fileName)
        {
            foreach (var line in await Task.Run(() => File.ReadAllLines(fileName)))
            {
                if (!line.StartsWith("XREF ", StringComparison.Ordinal))
                    continue;
                var f = line.Substring(5).Split('|');
                if (f[1] == "Inventor")
                {
                    if (!_options.ExtractInventorDrawings)
                        continue;
                    string extracted = Path.Combine(Path.GetDirectoryName(fileName), Guid.NewGuid().ToString("N") + ".idw");
                    File.Copy(f[4], extracted);
                    yield return new XrefInfo { Path = extracted, Type = XrefType.Drawing };
                    continue;
                }
                yield return new XrefInfo { XrefId = f[0], Path = f[4], Type = ToType(f[1]), IsOverlay = f[1] == "Xref" ? f[2] == "1" : (bool?)null };
            }
        }

        private static XrefType ToType(string kind)
        {
            switch (kind)
            {
                case "Xref": return XrefType.Dwg;
                case "Font": return XrefType.Font;
                case "Plot": return XrefType.PlotConfig;
                case "Photometric": return XrefType.Photometry;
                case "MaterialTexture": return XrefType.MaterialTexture;
                default: return (XrefType)Enum.Parse(typeof(XrefType), kind);
            }
        }
    }
}
