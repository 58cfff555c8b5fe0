namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
    using System.CodeDom.Compiler;


    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ISecureSettingsProviderViewToContractHostAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISecureSettingsProvider
    {
        private ISecureSettingsProvider _view;
        
        public ISecureSettingsProviderViewToContractHostAdapter(ISecureSettingsProvider view)
        {
            this._view = view;
        }
        
        public virtual void AddOrUpdateEncryptedValue(string key, string value)
        {
            this._view.AddOrUpdateEncryptedValue(key, value);
        }
        
        public virtual string GetEncryptedValue(string key)
        {
            return this._view.GetEncryptedValue(key);
        }
        
        internal ISecureSettingsProvider GetSourceView()
        {
            return this._view;
        }
    }
}
