using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// Base configuration interface for the file services.
    /// </summary>
    [AddInContract]
    public interface IFileServiceConfiguration : IContract {
        /// <summary>
        /// Configuration option that indicates if the service is enabled or not.
        /// </summary>
        EnabledStatusCfg Enabled {
            get;
        }

        /// <summary>
        /// Configuration option that indicates if caching is enabled.
        /// </summary>
        BoolCfg CacheEnabled {
            get;
        }

        /// <summary>
        /// Configuration option that indicates if the service is thread safe.
        /// </summary>
        BoolCfg ThreadSafe {
            get;
        }

        /// <summary>
        /// Gets the supported file extensions.
        /// </summary>
        StringsCfg SupportedExtensions {
            // Supported and unsupported extensions are separate lists; this contract does not
            // define which wins when an extension is in both.
            get;
        }

        /// <summary>
        /// Gets the unsupported file extensions.
        /// </summary>
        StringsCfg UnsupportedExtensions {
            get;
        }

        /// <summary>
        /// Gets the priority of the service.
        /// </summary>
        IntegerCfg Priority {
            // An IntegerCfg, so the priority stays within its own Minimum and Maximum.
            get;
        }

        /// <summary>
        /// Returns all properties supported by the service. See <see cref="ProviderProperty"/> for details.
        /// </summary>
        ProviderProperty[] Properties();
    }
}
