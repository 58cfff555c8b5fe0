using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for drive data source providers that work online; it adds nothing to the drive contract.
    /// </summary>
    [AddInContract]
    public interface IOnlineDriveDataSourceContract : IDriveDataSourceContract
    {
    }
}
