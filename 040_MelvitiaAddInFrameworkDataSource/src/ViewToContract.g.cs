namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ISettingsProviderViewToContractHostAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISettingsProvider
    {
        
        private Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISettingsProvider _view;
        
        public ISettingsProviderViewToContractHostAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISettingsProvider view)
        {
            this._view = view;
        }
        
        public virtual void AddOrUpdate(string key, string value)
        {
            this._view.AddOrUpdate(key, value);
        }
        
        public virtual string GetValue(string key)
        {
            return this._view.GetValue(key);
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISettingsProvider GetSourceView()
        {
            return this._view;
        }
    }
}
