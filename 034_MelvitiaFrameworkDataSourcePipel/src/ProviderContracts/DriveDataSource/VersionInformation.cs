/*
 * Version states returned by GetVersionInformation, separating unknown or unsupported answers from
 * matches against older or latest versions, with or without local modifications.
 */
using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// The version Information
    /// </summary>
    [Serializable]
    public enum VersionInformation
    {
        Unknown,

        VersionInformationNotSupported,

        NoMatch,

        OlderVersion,

        LatestVersion,

        ModifiedLatestVersion,

        ModifiedOlderVersion
    }
}
