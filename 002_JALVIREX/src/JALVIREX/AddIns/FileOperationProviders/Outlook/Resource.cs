using System.Globalization;
using System.IO;
using System.Resources;

namespace JALVIREX.AddIns.FileOperationProviders.Outlook
{
    /// <summary>
    /// The part's resources: strings from its embedded Resource.resx, the icon from its embedded file.ico.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.AddIns.FileOperationProviders.Outlook.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static byte[] file
        {
            get
            {
                using (var stream = typeof(Resource).Assembly.GetManifestResourceStream("JALVIREX.AddIns.FileOperationProviders.Outlook.file.ico"))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }

        internal static string AccessDeniedEx => ResourceManager.GetString("AccessDeniedEx", Culture);

        internal static string FileNotFoundEx => ResourceManager.GetString("FileNotFoundEx", Culture);

        internal static string FileLockViolationEx => ResourceManager.GetString("FileLockViolationEx", Culture);

        internal static string UnknowEx => ResourceManager.GetString("UnknowEx", Culture);

        internal static string UpdatePropertiesNotSupported => ResourceManager.GetString("UpdatePropertiesNotSupported", Culture);
    }
}
