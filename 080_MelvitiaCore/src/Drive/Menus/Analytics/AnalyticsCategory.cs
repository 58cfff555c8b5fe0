namespace Melvitia.Core.Drive.Menus.Analytics
{
    /// <summary>Categories of the menu analytics events; the value is the name.</summary>
    internal static class AnalyticsCategory
    {
        public const string UploadWithReferencesForDragDrop = nameof(UploadWithReferencesForDragDrop);
    }
}
