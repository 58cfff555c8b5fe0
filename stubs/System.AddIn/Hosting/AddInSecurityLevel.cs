// Stand-in for System.AddIn.Hosting.AddInSecurityLevel: the trust an add-in is activated with (the levels the host asks for).
namespace System.AddIn.Hosting
{
    [Serializable]
    public enum AddInSecurityLevel
    {
        FullTrust = 2,
        Host = 3,
    }
}
