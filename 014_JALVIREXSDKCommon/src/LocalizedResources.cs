/*
 * Exposes a fixed set of SDK Resource strings through ILocalizedResources. Each property reads
 * Resource on every access rather than caching the text.
 */
using JALVIREX.Providers.Contracts;

namespace JALVIREX.SDK.Common
{
    public sealed class LocalizedResources : ILocalizedResources
    {
        public string CustomPropertyNotSupported => Resource.CustomPropertyNotSupported;
        public string CustomPropertyDataTypeNotSupported => Resource.CustomPropertyDataTypeNotSupported;
        public string UpdatePropertyNotSupported => Resource.UpdatePropertyNotSupported;
        public string ConfigFileNameNotSupplied => Resource.ConfigFileNameNotSupplied;
        public string ConfigFileLocationNotSetUp => Resource.ConfigFileLocationNotSetUp;
    }
}
