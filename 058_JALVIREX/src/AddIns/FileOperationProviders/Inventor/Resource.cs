using System.IO;

namespace JALVIREX.AddIns.FileOperationProviders.Inventor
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
                using (var stream = typeof(Resource).Assembly.GetManifestResourceStream("JALVIREX.AddIns.FileOperationProviders.Inventor.file.ico"))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }
    }
}
