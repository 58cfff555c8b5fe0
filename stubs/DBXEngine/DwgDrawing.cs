// Stand-in for a drawing database opened by the engine. The stand-in keeps a drawing as text lines:
// "TYPE <kind>", "VERSION <v>", "XREF <refId>|<kind>|<overlay>|<repath>|<savedPath>",
// "PROP <setId>|<id>|<dataType>|<value>" (other lines are left to other readers of the file), "ENCRYPTED" (password protected), "BLOCK <guid>" (a block whose attributes are properties of set <guid>).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DBXEngine
{
    public sealed class DwgDrawing
    {
        public string FileType { get; set; } = "Acad";
        public string Version { get; set; } = string.Empty;
        public bool IsEncrypted { get; set; }
        public List<DwgDependency> Dependencies { get; } = new List<DwgDependency>();
        public List<DwgProperty> Properties { get; } = new List<DwgProperty>();
        public List<string> Blocks { get; } = new List<string>();

        public static DwgDrawing Read(string fileName)
        {
            var drawing = new DwgDrawing();
            foreach (var line in File.ReadAllLines(fileName))
            {
                if (line == "ENCRYPTED")
                    drawing.IsEncrypted = true;
                int space = line.IndexOf(' ');
                if (space < 0)
                    continue;
                string key = line.Substring(0, space), rest = line.Substring(space + 1);
                var f = rest.Split('|');
                switch (key)
                {
                    case "TYPE": drawing.FileType = rest; break;
                    case "VERSION": drawing.Version = rest; break;
                    case "BLOCK": drawing.Blocks.Add(rest); break;
                    case "XREF":
                        drawing.Dependencies.Add(new DwgDependency { RefId = f[0], Kind = f[1], IsOverlay = f[2] == "1", SupportRepath = f[3] == "1", SavedPath = f[4] });
                        break;
                    case "PROP":
                        drawing.Properties.Add(new DwgProperty { SetId = f[0], Id = f[1], DataType = f[2], Value = f[3] });
                        break;
                }
            }
            return drawing;
        }

        public void Save(string fileName)
        {
            var lines = new List<string> { "TYPE " + FileType, "VERSION " + Version };
            if (IsEncrypted)
                lines.Add("ENCRYPTED");
            lines.AddRange(Blocks.Select(b => "BLOCK " + b));
            lines.AddRange(Dependencies.Select(d => "XREF " + string.Join("|", d.RefId, d.Kind, d.IsOverlay ? "1" : "0", d.SupportRepath ? "1" : "0", d.SavedPath)));
            lines.AddRange(Properties.Select(p => "PROP " + string.Join("|", p.SetId, p.Id, p.DataType, p.Value)));
            File.WriteAllLines(fileName, lines);
        }
    }
}
