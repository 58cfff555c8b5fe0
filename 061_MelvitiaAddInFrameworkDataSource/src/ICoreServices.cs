namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInBase()]
    public interface ICoreServices
    {
        ILogger Logger
        {
            get;
            set;
        }

        void ShowBalloonNotification(string title, string message, NotificationIcon iconType);
    }
}
