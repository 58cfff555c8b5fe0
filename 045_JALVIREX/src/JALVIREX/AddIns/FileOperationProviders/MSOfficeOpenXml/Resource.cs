using System.Globalization;
using System.Resources;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// The part's resources, read from its embedded Resource resources.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string UpdatePropertyFailed_ReadOnlyProperty => ResourceManager.GetString("UpdatePropertyFailed_ReadOnlyProperty", Culture);

        internal static string UpdatePropertyFailed_UpdateNotSupported => ResourceManager.GetString("UpdatePropertyFailed_UpdateNotSupported", Culture);

        internal static byte[] file => (byte[])ResourceManager.GetObject("file", Culture);
    }
}
