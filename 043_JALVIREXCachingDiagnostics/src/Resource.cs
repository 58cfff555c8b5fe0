using System.Globalization;
using System.Resources;

namespace JALVIREX.Caching.Diagnostics
{
    /// <summary>
    /// The part's strings, from its embedded Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("JALVIREX.Caching.Diagnostics.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string InvalidCacheName => ResourceManager.GetString("InvalidCacheName", Culture);

        internal static string InstanceNotFound => ResourceManager.GetString("InstanceNotFound", Culture);

        internal static string ListenerCannotBeNull => ResourceManager.GetString("ListenerCannotBeNull", Culture);
    }
}
