using System.Linq;
using Melvitia.ReferenceExplorer.Controls;
using Melvitia.ReferenceExplorer.Interfaces;
using Melvitia.ReferenceExplorer.yWorksGraph;
using Melvitia.ReferenceExplorer.yWorksGraph.StyleProviders;
using Xunit;

namespace Melvitia.ReferenceExplorer.Tests
{
    public class ReferenceViewsTests : IClassFixture<ReferenceGraphFixture>
    {
        readonly ReferenceGraphFixture _files;

        public ReferenceViewsTests(ReferenceGraphFixture files) => _files = files;

        [Fact]
        public void The_tree_follows_the_references_and_ends_circular_ones_in_a_leaf()
        {
            var root = new ReferenceExplorerTreeControlViewModel(new ReferenceGraphEditor(_files.Graph)).Items.Single();

            Assert.Equal("asm.dwg", root.Name);
            Assert.Equal(new[] { "part.dwg", "xref.dwg" }, root.Items.Select(i => i.Name).OrderBy(n => n));
            var part = root.Items.Single(i => i.Name == "part.dwg");
            Assert.Equal("asm.dwg", part.Items.Single().Name);
            Assert.Empty(part.Items.Single().Items);
            Assert.True(root.Items.Single(i => i.Name == "xref.dwg").IsFileMissing);
        }

        [Fact]
        public void The_list_is_sorted_by_name_and_marks_missing_files()
        {
            var vertices = new ReferenceExplorerListControlViewModel(new ReferenceGraphEditor(_files.Graph)).Vertices;

            Assert.Equal(new[] { "asm.dwg", "part.dwg", "xref.dwg" }, vertices.Select(v => v.Name));
            Assert.Equal(new[] { "", "", "Missing" }, vertices.Cast<ListViewControlLocalFile>().Select(v => v.FileMissingString));
            Assert.Equal(10, vertices[0].Size);
        }

        [Fact]
        public void Edge_labels_come_from_the_first_provider_that_knows_the_reference_type()
        {
            var labeler = new GraphEdgeLabeler(new IGraphEdgeLabelProvider[] { new AcadEdgeTypeStyleProvider() });
            var edges = _files.Graph.Edges.ToDictionary(e => e.Child.Name);

            Assert.Equal("X - Overlay", labeler.GetLabel(edges["xref.dwg"]));
            Assert.Equal("", labeler.GetLabel(edges["part.dwg"]));
        }
    }
}
