/*
 * Three-way answer on whether an item exists, allowing an unknown answer.
 */
namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    public enum ItemExistence
    {
        Exists,
        DoesNotExist,
        DoNotKnowIfItemExists
    }
}
