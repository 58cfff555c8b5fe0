/*
 * Constant property keys for document attributes, so every reader and writer uses the same string.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// Representation of default ids for properties related to Docs.
    /// </summary>
    internal static class KnownDocsPropertyIds
    {
        /// <summary>
        /// Keys for description, version label, lock holder and lock time share one dotted prefix.
        /// </summary>
        public const string Description = "Autodesk.DesktopConnector.Docs.Description";
        public const string VersionLabel = "Autodesk.DesktopConnector.Docs.VersionLabel";
        public const string LockedBy = "Autodesk.DesktopConnector.Docs.LockedBy";
        public const string LockedAt = "Autodesk.DesktopConnector.Docs.LockedAt";
	    /// <summary>
	    /// Original and cloud times are separate keys. The modified-time values read LastModifiedAt
	    /// although the constant names say ModifiedAt, so always match on the value.
	    /// </summary>
	    public const string OriginalCreatedAt = "Autodesk.DesktopConnector.Docs.OriginalCreatedAt";
	    public const string OriginalModifiedAt = "Autodesk.DesktopConnector.Docs.OriginalLastModifiedAt";
	    public const string CloudCreatedAt = "Autodesk.DesktopConnector.Docs.CloudCreatedAt";
	    public const string CloudModifiedAt = "Autodesk.DesktopConnector.Docs.CloudLastModifiedAt";
	    /// <summary>
	    /// Markers for when contents and permissions were last refreshed.
	    /// </summary>
	    public const string ContentsRefreshed = "Autodesk.DesktopConnector.Docs.ContentsRefreshed";
	    public const string PermissionsRefreshed = "Autodesk.DesktopConnector.Docs.PermissionsRefreshed";
	    /// <summary>
	    /// Keys that track references and the last reference query.
	    /// </summary>
	    public const string HasReferences = "Autodesk.DesktopConnector.Docs.HasReferences";
	    public const string LastReferenceQuery = "Autodesk.DesktopConnector.Docs.LastReferenceQuery";
	    /// <summary>
	    /// These keys have no dotted prefix, unlike most others, so they form a separate naming
	    /// set.
	    /// </summary>
	    public const string ForgeHubId = "ForgeHubId";
	    public const string ForgeProjectId = "ForgeProjectId";
	    public const string ForgeParentId = "ForgeParentId";
	    public const string ForgeItemId = "ForgeItemId";
	    public const string ForgeVersionId = "ForgeVersionId";
	    public const string ForgeVersionNumber = "ForgeVersionNumber";
	    /// <summary>
	    /// Keys for naming enforcement, conformance, review, update author, lock state and project
	    /// type.
	    /// </summary>
	    public const string IsNamingEnforced = "Autodesk.DesktopConnector.Docs.IsNamingEnforced";
	    public const string ConformingStatus = "Autodesk.DesktopConnector.Docs.ConformingStatus";
	    public const string ReviewState = "Autodesk.DesktopConnector.Docs.ReviewState";
	    public const string UpdatedBy = "Autodesk.DesktopConnector.Docs.UpdatedBy";
	    public const string LockStatus = "Autodesk.DesktopConnector.Docs.LockStatus";
	    public const string IsLocked = "Autodesk.DesktopConnector.Docs.IsLocked";
	    public const string BimProjectType = "Autodesk.DesktopConnector.Docs.BimProjectType";
	    /// <summary>
	    /// The web view link uses the bare key WebView.
	    /// </summary>
	    public const string WebViewUrl = "WebView";
    }
}
