/*
 * Records what the host knows about one loaded data source add-in: its main and temporary-disk
 * data sources, identity, type, hosting process, and the name and version read from its add-in
 * token. Only the process, name and version can be changed after construction.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using System;
using System.AddIn.Hosting;

namespace Melvitia.Server.Core.Providers
{
    internal class ProviderAddInInformation
    {
        public IDriveDataSource MainProvider { get; private set; }

        public IDriveDataSource TempDiskProvider { get; private set; }

        public string DataSourceType { get; private set; }

        public Guid Id { get; private set; }

        public AddInProcess Process { get; set; }

        public string AddInName { get; set; }

        public string AddInVersion { get; set; }

        public ProviderAddInInformation(IDriveDataSource mainProvider,
            IDriveDataSource tempDiskProvider,
            Guid id,
            string dataSourceType,
            AddInProcess process,
            AddInToken token)
        {
            this.MainProvider = mainProvider;
            this.TempDiskProvider = tempDiskProvider;
            this.Id = id;
            DataSourceType = dataSourceType;
            Process = process;
            AddInName = token.Name;
            // Version is null when the token's assembly name or version is missing.
            AddInVersion = token?.AssemblyName?.Version?.ToString();
        }
    }
}
