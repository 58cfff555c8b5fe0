using Autodesk.Common.IO;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class LocalReferenceGraphTests
{
    [Fact]
    public void EdgePropertyKeepsEveryValueAndIgnoresCaseOfItsName()
    {
        var parent = new LocalFileVertex(new FilePath(@"C:\w\a.dwg"), true);
        var edge = new LocalFileEdge(parent, new LocalFileVertex(new FilePath(@"C:\w\b.dwg"), false), "7", new[] { "b.dwg" });

        edge.AddProperty("AutoCadEdgeType", "Xref");
        edge.AddProperty("autocadedgetype", "Dref");

        Assert.Equal(new[] { "Xref", "Dref" }, edge.GetProperty("AUTOCADEDGETYPE"));
        Assert.Empty(edge.GetProperty("IsOverlay"));
    }
}
