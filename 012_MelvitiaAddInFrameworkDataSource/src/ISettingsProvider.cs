namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface ISettingsProvider
    {
        void AddOrUpdate(string key, string value);
        
        string GetValue(string key);
    }
}
