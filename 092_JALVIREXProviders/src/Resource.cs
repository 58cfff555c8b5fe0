namespace JALVIREX.Providers
{
    /// <summary>
    /// The part's strings, read from its embedded Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("JALVIREX.Providers.Resource", typeof(Resource).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ConfigEx_UnauthorizedAccess => ResourceManager.GetString("ConfigEx_UnauthorizedAccess", Culture);
    }
}
