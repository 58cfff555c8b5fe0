namespace Melvitia.Core.Drive.Menus.Analytics
{
    /// <summary>Actions of the menu analytics events; the value is the name.</summary>
    internal static class AnalyticsAction
    {
        public const string UploadWithReferencesPreference = nameof(UploadWithReferencesPreference);

        public const string UploadWithReferencesDragDrop = nameof(UploadWithReferencesDragDrop);
    }
}
