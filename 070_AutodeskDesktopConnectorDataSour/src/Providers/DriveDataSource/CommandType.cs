namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>How a command runs; the values are those of the provider view.</summary>
    public enum CommandType
    {
        ModalBusinessLogic = 0,
        ModalWithUserInterface = 1,
        ModelessBusinessLogic = 2,
        ModelessWithUserInterface = 3,
    }
}
