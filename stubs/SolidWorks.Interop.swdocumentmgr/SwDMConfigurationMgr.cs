// Stand-in for the document manager interop interface SwDMConfigurationMgr.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMConfigurationMgr
    {
        string[] GetConfigurationNames();
        SwDMConfiguration GetConfigurationByName(string configName);
        string GetActiveConfigurationName();
    }
}
