/*
 * Builds add-in based connector loaders. The constructor captures the two shared helpers in a
 * closure. Each call to CreateDataSourceConnectorLoader passes its own arguments through that
 * closure to construct a new DataSourceConnectorLoaderMaf.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.AddIns.Host.Maf
{
    internal sealed class DataSourceConnectorLoaderFactory : IDataSourceConnectorLoaderFactory
    {
        private readonly Func<FolderPath, IEnumerable<FolderPath>, ICoreServices, IConnectivityManager, CultureInfo, IDataSourceConnectorLoader> _createFunc;
        
        public DataSourceConnectorLoaderFactory(IAddInUtils addInUtils, IAddInProcessStartupProbe startupProbe)
        {
            Check.IsNotNull(addInUtils, nameof(addInUtils));
            Check.IsNotNull(startupProbe, nameof(startupProbe));
            // The helpers are null-checked once here and reused by every loader this factory
            // creates. The per-call values (paths, services, culture) are not checked here; the
            // loader's own constructor checks them.
            _createFunc = (mafPipelineRootFolder, mafAlternateSearchPaths, coreServices, connectivityManager, language) =>
            {
                return new DataSourceConnectorLoaderMaf(mafPipelineRootFolder, mafAlternateSearchPaths, coreServices, connectivityManager, addInUtils, startupProbe, language);
            };
        }

        public IDataSourceConnectorLoader CreateDataSourceConnectorLoader(
            FolderPath mafPipelineRootFolder,
            IEnumerable<FolderPath> mafAlternateSearchPaths,
            ICoreServices coreServices,
            IConnectivityManager connectivityManager,
            CultureInfo language)
        {
            return _createFunc(mafPipelineRootFolder, mafAlternateSearchPaths, coreServices, connectivityManager, language);
        }
    }
}
