using System;
using System.Collections.Generic;
using System.IO;
using FilePath = Autodesk.Common.IO.FilePath;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.ReferenceExplorer.Tests
{
    /// <summary>
    /// asm.dwg references part.dwg and the missing xref.dwg; part.dwg references asm.dwg back, an edge
    /// the gatherer removed as circular.
    /// </summary>
    public sealed class ReferenceGraphFixture : IDisposable
    {
        public ReferenceGraphFixture()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "asm.dwg"), "0123456789");
            File.WriteAllText(Path.Combine(Folder, "part.dwg"), "01234");
            Root = new LocalFileVertex(new FilePath(Path.Combine(Folder, "asm.dwg")), true);
            Part = new LocalFileVertex(new FilePath(Path.Combine(Folder, "part.dwg")), false);
            Xref = new LocalFileVertex(new FilePath(Path.Combine(Folder, "xref.dwg")), false);
            var xrefEdge = new LocalFileEdge(Root, Xref, "2", new[] { "xref.dwg" });
            xrefEdge.AddProperty("AutoCadEdgeType", "Xref");
            xrefEdge.AddProperty("IsOverlay", "true");
            Graph = new LocalReferenceGraph(Root, new[] { Root, Part, Xref },
                new[] { new LocalFileEdge(Root, Part, "1", new[] { "part.dwg" }), xrefEdge },
                new[] { new LocalFileEdge(Part, Root, "3", new[] { "asm.dwg" }) },
                new Dictionary<FilePath, string>());
        }

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "refexplorer-" + Guid.NewGuid().ToString("N"));
        public LocalFileVertex Root { get; }
        public LocalFileVertex Part { get; }
        public LocalFileVertex Xref { get; }
        public ILocalReferenceGraph Graph { get; }

        public void Dispose() => Directory.Delete(Folder, true);
    }
}
