namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum CommandType : int
    {
        ModalBusinessLogic = 0,

        ModalWithUserInterface = 1,

        ModelessBusinessLogic = 2,

        ModelessWithUserInterface = 3,
    }
}
