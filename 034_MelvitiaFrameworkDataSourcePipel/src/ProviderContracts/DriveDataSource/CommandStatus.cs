/*
 * Lists the four outcomes a provider command can report, including asynchronous completion.
 */
namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    public enum CommandStatus
    {
        Success,

        FailWithMessage,

        Async,

        Cancelled

    }
}
