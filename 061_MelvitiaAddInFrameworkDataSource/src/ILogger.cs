namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInBase()]
    public interface ILogger
    {
        void Log(LogType logType, Identifier[] tags, KeyValuePair[] customProperties, string messageTemplate, Identifier[] propertyValues);
    }
}
