namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum FeatureAvailability : int
    {
        Hidden = 0,

        Disabled = 1,

        Enabled = 2,
    }
}
