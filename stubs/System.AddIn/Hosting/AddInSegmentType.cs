// Stand-in for System.AddIn.Hosting.AddInSegmentType: the segments of an add-in pipeline, the keys of a token's qualification data.
namespace System.AddIn.Hosting
{
    [Serializable]
    public enum AddInSegmentType
    {
        HostViewOfAddIn = 0,
        HostSideAdapter = 1,
        Contract = 2,
        AddInSideAdapter = 3,
        AddInView = 4,
        AddIn = 5,
    }
}
