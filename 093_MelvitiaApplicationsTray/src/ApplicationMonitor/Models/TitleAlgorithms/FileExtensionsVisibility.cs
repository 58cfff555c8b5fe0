namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.TitleAlgorithms
{
    /// <summary>
    /// List of possible File Extensions in Title enumerations.
    /// </summary>
    public enum FileExtensionsVisibility
    {
        /// <summary>
        ///     Match file whether or not it has its extension in the title.
        /// </summary>
        Both,

        /// <summary>
        ///     Match file only if it does NOT have its extension in the title.
        /// </summary>
        Hidden,

        /// <summary>
        ///     Match file only if it has its extension in the title.
        /// </summary>
        Shown
    }
}
