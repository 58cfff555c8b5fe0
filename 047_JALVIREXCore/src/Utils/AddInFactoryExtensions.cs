using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core.Utils
{
    /// <summary>Extensions of Core Contracts Elements with methods to convert them for consumption by Provider AddInFactory methods</summary>
    /// <remarks>Provides marshalling from framework configuration elements to Provider AddInFactory elements for certain implementations</remarks>
    internal static class AddInFactoryExtensions
    {
        /// <summary>Extend the <see cref="ICoreAddInFactory"/> with the capacity to create a <see cref="IFileReferenceServiceConfiguration"/> from <see cref="IReferencesCfg"/></summary>
        public static IFileReferenceServiceConfiguration CreateFileReferenceServiceConfiguration(this ICoreAddInFactory addInFactory, IReferencesCfg r)
        {
            // CreateFileReferenceServiceConfiguration requires named elements in a specific order to instanciate the configuration.
            //
            // CreateFileReferenceServiceConfiguration(
            //      string[] filteredExtensions,
            //      bool enabled,
            //      bool cacheEnabled,
            //      bool threadSafe,
            //      string[] supportedExtensions,
            //      string[] unsupportedExtensions,
            //      int priority,
            //      IEnumerable<IProviderProperty> properties)
            //
            // Unpacking an IReferences configuration into this method provides a connection between
            // the core configuration and the provider add in configuration.
            return addInFactory.CreateFileReferenceServiceConfiguration(
                r.FilteredExtensions,
                r.Enabled,
                r.CacheEnabled,
                r.ThreadSafe,
                r.SupportedExtensions,
                r.UnsupportedExtensions,
                r.Priority,
                r.Properties);
        }
    }
}
