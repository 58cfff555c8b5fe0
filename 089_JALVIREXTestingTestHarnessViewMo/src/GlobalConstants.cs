namespace JALVIREX.Testing.TestHarness.ViewModels
{
    /// <summary>
    /// The harness's own constants. In this namespace it is found before the shared
    /// JALVIREX.Common.Utils.GlobalConstants, which the harness's view models also import.
    /// </summary>
    internal static class GlobalConstants
    {
        /// <summary>The theme of the harness's dialogs.</summary>
        public const string UITheme = "Office2016White";
    }
}
