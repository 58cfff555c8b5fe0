using System.Globalization;
using System.IO;
using System.Resources;

namespace JALVIREX.AddIns.FileOperationProviders.MSOffice
{
    /// <summary>
    /// The part's resources: strings from its embedded Resource.resx, the icon from its embedded file.ico.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.AddIns.FileOperationProviders.MSOffice.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static byte[] file
        {
            get
            {
                using (var stream = typeof(Resource).Assembly.GetManifestResourceStream("JALVIREX.AddIns.FileOperationProviders.MSOffice.file.ico"))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }
    }
}
