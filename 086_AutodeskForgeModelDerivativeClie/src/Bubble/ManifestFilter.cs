namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    /// <summary>
    /// Filters for the GetManifest method.
    /// </summary>
    public class ManifestFilter
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ManifestFilter()
        {
            // Zero is also the default value; ManifestRoles zero is the role used when none is
            // chosen.
            Role = 0;
        }

        /// <summary>
        /// Desired format.
        /// </summary>
        public OutputType OutputType { get; set; }

        /// <summary>
        /// Desired role.
        /// </summary>
        public ManifestRoles Role { get; set; }

        /// <summary>
        /// Flag that specifies whether to consume the file as a ZIP file.
        /// </summary>
        public bool ConsumeAsZip { get; set; }
    }
}
