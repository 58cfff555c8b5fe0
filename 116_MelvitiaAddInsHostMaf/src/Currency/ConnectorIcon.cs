/*
 * Wraps a host-view icon in the common contract icon by taking its Content bytes at construction,
 * after Check.IsNotNull guards the host view.
 */
using Autodesk.Common.IO;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Interfaces;
using System.IO;

namespace Melvitia.AddIns.Host.Maf.Currency
{
    internal class ConnectorIcon : Melvitia.Common.Contracts.Interfaces.IIcon
    {
        internal ConnectorIcon(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon hostView)
        {
            Autodesk.Extensions.Check.IsNotNull(hostView, nameof(hostView));

            Content = hostView.Content;
        }

        public byte[] Content { get; }

        /// <summary>
        /// Nothing in the constructor assigns File.
        /// </summary>
        public IIconFile File { get; }
    }
}
