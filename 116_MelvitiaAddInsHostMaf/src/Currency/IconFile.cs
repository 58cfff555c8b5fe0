/*
 * Wraps a host-view icon file in the common contract type by taking its nullable Index and its
 * path at construction.
 */
using Autodesk.Common.IO;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Interfaces;
using FilePath = Autodesk.Common.IO.FilePath;

namespace Melvitia.AddIns.Host.Maf.Currency
{
    internal class IconFile : IIconFile
    {
        internal IconFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IconFile hostView)
        {
            Autodesk.Extensions.Check.IsNotNull(hostView, nameof(hostView));

            this.Index = hostView.Index;
            // A null path stays null instead of being wrapped in a FilePath.
            this.FullPath = (hostView.FullPath is null ? null : new FilePath(hostView.FullPath));
        }

        public int? Index { get; }

        public FilePath FullPath { get; }
    }
}
