// Stand-in for System.AddIn.Hosting.AddInSegmentType: the segments of an add-in pipeline, the keys of a token's
// qualification data; only the add-in's own segment is read.
namespace System.AddIn.Hosting
{
    [Serializable]
    public enum AddInSegmentType
    {
        AddIn = 5,
    }
}
