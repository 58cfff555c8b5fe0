using System.Globalization;
using System.IO;
using System.Resources;

namespace JALVIREX.AddIns.FileOperationProviders.OMV
{
    /// <summary>
    /// The part's resources: strings from its embedded Resource.resx, the icon from its embedded file.ico.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.AddIns.FileOperationProviders.OMV.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static byte[] file
        {
            get
            {
                using (var stream = typeof(Resource).Assembly.GetManifestResourceStream("JALVIREX.AddIns.FileOperationProviders.OMV.file.ico"))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }
    }
}
