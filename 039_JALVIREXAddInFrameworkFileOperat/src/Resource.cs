using System.Globalization;
using System.Resources;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    /// <summary>
    /// The part's resources: strings from its embedded Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string ConfigurationLoadException => ResourceManager.GetString("ConfigurationLoadException", Culture);

        internal static string ConfigurationNotFoundException => ResourceManager.GetString("ConfigurationNotFoundException", Culture);

        internal static string ConfigurationParseException => ResourceManager.GetString("ConfigurationParseException", Culture);

        internal static string CustomPropertyDataTypeNotSupported => ResourceManager.GetString("CustomPropertyDataTypeNotSupported", Culture);

        internal static string CustomPropertyNotSupported => ResourceManager.GetString("CustomPropertyNotSupported", Culture);

        internal static string DataTypeNotSupported => ResourceManager.GetString("DataTypeNotSupported", Culture);

        internal static string FOPConfigNotFoundException => ResourceManager.GetString("FOPConfigNotFoundException", Culture);

        internal static string FileNotFound => ResourceManager.GetString("FileNotFound", Culture);

        internal static string IdFieldIsEmpty => ResourceManager.GetString("IdFieldIsEmpty", Culture);

        internal static string InvalidId => ResourceManager.GetString("InvalidId", Culture);

        internal static string KnownPropSetDefaultAttributeMissingEx => ResourceManager.GetString("KnownPropSetDefaultAttributeMissingEx", Culture);

        internal static string PropDesc_CheckThumbnailSource => ResourceManager.GetString("PropDesc_CheckThumbnailSource", Culture);

        internal static string PropSvcConfigNotFoundException => ResourceManager.GetString("PropSvcConfigNotFoundException", Culture);

        internal static string PropertyDefinitionCannotBeFound => ResourceManager.GetString("PropertyDefinitionCannotBeFound", Culture);

        internal static string RefSvcConfigNotFoundException => ResourceManager.GetString("RefSvcConfigNotFoundException", Culture);

        internal static string RestrictedAccessProperty => ResourceManager.GetString("RestrictedAccessProperty", Culture);

        internal static string UnknownPropSetDefaultAttributeMissingEx => ResourceManager.GetString("UnknownPropSetDefaultAttributeMissingEx", Culture);

        internal static string UpdatePropertyNotSupported => ResourceManager.GetString("UpdatePropertyNotSupported", Culture);
    }
}
