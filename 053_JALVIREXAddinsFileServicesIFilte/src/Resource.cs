using System.Globalization;
using System.Resources;

namespace JALVIREX.Addins.FileServices.IFilter
{
    /// <summary>
    /// The part's strings, from its embedded Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.Addins.FileServices.IFilter.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string IFilterInitializationError => ResourceManager.GetString("IFilterInitializationError", Culture);

        internal static string IFilterObjectAccessError => ResourceManager.GetString("IFilterObjectAccessError", Culture);

        internal static string IFilterObjectCorruptError => ResourceManager.GetString("IFilterObjectCorruptError", Culture);

        internal static string IFilterNotFound => ResourceManager.GetString("IFilterNotFound", Culture);

        internal static string IFilterUnknownException => ResourceManager.GetString("IFilterUnknownException", Culture);

        internal static string IFilterPropDesc_ReturnBasicPropertiesIfIFilterNotFound => ResourceManager.GetString("IFilterPropDesc_ReturnBasicPropertiesIfIFilterNotFound", Culture);
    }
}
