/*
 * Outcomes an item translation can report, from success to distinct causes of failure.
 */
using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    [Serializable]
    public enum TranslationStatus
    {
        Success,

        ItemNotFound,

        DriveOffline,

        NotSupported,

        Failed
    }
}
