using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using System.AddIn.Contract;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.Icon
{
    /// <summary>
    /// IIconContract interface to be implemented by the Add-In to provide icon for a specified Id.
    /// </summary>
    public interface IIconContract : IContract
    {
        /// <summary>
        /// Identifier which identifies the icon.
        /// </summary>
        IconFile File { get; }

        /// <summary>
        /// Icon Content as a byte array.
        /// </summary>
        byte[] Content { get; }
    }
}
