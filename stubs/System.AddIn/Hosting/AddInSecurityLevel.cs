// Stand-in for System.AddIn.Hosting.AddInSecurityLevel: the trust an add-in is activated with.
namespace System.AddIn.Hosting
{
    [Serializable]
    public enum AddInSecurityLevel
    {
        Internet = 0,
        Intranet = 1,
        FullTrust = 2,
        Host = 3,
    }
}
