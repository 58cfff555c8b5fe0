namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;

    [HostAdapter()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ISecureSettingsProviderContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ISecureSettingsProvider
    {
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISecureSettingsProvider _contract;

        private ContractHandle _handle;

        public ISecureSettingsProviderContractToViewHostAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISecureSettingsProvider contract)
        {
            this._contract = contract;
            this._handle = new ContractHandle(contract);
        }

        public void AddOrUpdateEncryptedValue(string key, string value)
        {
            this._contract.AddOrUpdateEncryptedValue(key, value);
        }

        public string GetEncryptedValue(string key)
        {
            return this._contract.GetEncryptedValue(key);
        }

        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Settings.ISecureSettingsProvider GetSourceContract()
        {
            return this._contract;
        }
    }
}
