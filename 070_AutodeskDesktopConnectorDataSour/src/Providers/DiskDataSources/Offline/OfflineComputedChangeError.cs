/*
 * Records one failure met while computing offline changes: the relative path it concerns and the
 * exception raised. ToProviderViews copies both into the V1400 provider-view error type. The
 * parameterless constructor leaves both values null and relies on that conversion to fill them in.
 */
using System;
using Autodesk.Common.IO;
using PvOfflineComputedChangeError =
    Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline
{
    public class OfflineComputedChangeError
    {
        public OfflineComputedChangeError(RelativePath relativePath, Exception exception)
        {
            RelativePath = relativePath;
            Exception = exception;
        }


        public OfflineComputedChangeError() : this(null, null)
        {
        }


        public RelativePath RelativePath { get; private set; }
        public Exception Exception { get; private set; }

        internal PvOfflineComputedChangeError ToProviderViews()
        {
            // A missing exception becomes a plain Exception, and a missing path becomes the
            // provider-view RelativePath's default value. Either way, the parameterless form still
            // converts.
            Exception e = Exception ?? new Exception();
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath r =
                RelativePath != null ? new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath(RelativePath.Value) : default(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath);
            return new PvOfflineComputedChangeError(r, e);
        }
    }
}
