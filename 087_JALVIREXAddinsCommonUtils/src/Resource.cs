namespace JALVIREX.Addins.Common.Utils
{
    /// <summary>
    /// The part's strings, read from its embedded Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("JALVIREX.Addins.Common.Utils.Resource", typeof(Resource).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string RegisterEnvironmentPathEx_InvalidResolveFolder => ResourceManager.GetString("RegisterEnvironmentPathEx_InvalidResolveFolder", Culture);

        internal static string RegisterEnvironmentPathEx_LongPath => ResourceManager.GetString("RegisterEnvironmentPathEx_LongPath", Culture);
    }
}
