using System.Globalization;
using System.Resources;

namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM
{
    /// <summary>
    /// The part's resources, read from its embedded Resource resources.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.AddIns.FileOperationProviders.FeatureCAM.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static System.Drawing.Icon file => (System.Drawing.Icon)ResourceManager.GetObject("file", Culture);
    }
}
