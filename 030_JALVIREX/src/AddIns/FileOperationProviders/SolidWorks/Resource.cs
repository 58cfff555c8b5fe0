using System.IO;

namespace JALVIREX.AddIns.FileOperationProviders.SolidWorks
{
    /// <summary>
    /// The part's resources: the provider icon from its embedded file.ico.
    /// </summary>
    internal static class Resource
    {
        internal static byte[] file
        {
            get
            {
                using (var stream = typeof(Resource).Assembly.GetManifestResourceStream("JALVIREX.AddIns.FileOperationProviders.SolidWorks.file.ico"))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }
    }
}
