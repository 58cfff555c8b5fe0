/*
 * Classifies commands as modal or modeless, and as pure business logic or user interface.
 */
namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    public enum CommandType
    {
        ModalBusinessLogic,

        ModalWithUserInterface,

        ModelessBusinessLogic,

        ModelessWithUserInterface,
    }
}
