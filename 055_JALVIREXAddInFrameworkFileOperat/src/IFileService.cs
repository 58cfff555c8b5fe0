using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// Base interface for the file services. Contains all methods like file updated, to notify
    /// the provider of the change to the file.
    /// </summary>
    [AddInContract]
    public interface IFileService : IContract {
        /// <summary>
        /// Notifies the service that the file was set to a repository, got a new identifier, etc.
        /// That mean two things. First: A file was get under version control. Methodes like <see cref="FileProperties.IFilePropertyService.GetFileProperties"/>
        /// were called to ensure to have read all properties. So SetProperties was forced to mark this properties as loaded so that there are no new requests.
        /// Second: If this method was called again with new values the providers received changes on the file property values
        /// and should be applied to the provider.
        /// </summary>
        /// <param name="properties">The properties that are send.</param>
        /// <param name="values">Then corresonding values for every property. Values may be emptystring.</param>
        void SetProperties(ProviderProperty[] properties, IListContract<string> values);

        /// <summary>
        /// Notifies the service that the modification should be applied to the file.
        /// For every property a value is passed.
        /// </summary>
        /// <param name="properties">The properties that are send.</param>
        /// <param name="values">Then corresonding values for every property. Values may be emptystring.</param>
        void UpdateProperties(ProviderProperty[] properties, IListContract<string> values);
    }
}
