namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    /// <summary>
    /// Keys of the properties put on remote files and folders: the Docs ids of
    /// <see cref="KnownDocsPropertyIds"/> plus the drive's own author and size.
    /// </summary>
    internal static class PropertyNames
    {
        public const string AuthorProperty = "System.Author";
        public const string SizeProperty = "System.Size";
        public const string CloudCreatedAt = KnownDocsPropertyIds.CloudCreatedAt;
        public const string CloudLastModifiedAt = KnownDocsPropertyIds.CloudModifiedAt;
        public const string VersionLabelProperty = KnownDocsPropertyIds.VersionLabel;
        public const string ConformingStatus = KnownDocsPropertyIds.ConformingStatus;
        public const string LockStatusProperty = KnownDocsPropertyIds.LockStatus;
        public const string IsLockedProperty = KnownDocsPropertyIds.IsLocked;
        public const string UpdatedByProperty = KnownDocsPropertyIds.UpdatedBy;
        public const string LockedByProperty = KnownDocsPropertyIds.LockedBy;
        public const string LockedAtProperty = KnownDocsPropertyIds.LockedAt;
        public const string Forma_Description = KnownDocsPropertyIds.Description;
        public const string Forma_HubId = KnownDocsPropertyIds.ForgeHubId;
        public const string Forma_ProjectId = KnownDocsPropertyIds.ForgeProjectId;
        public const string Forma_ParentId = KnownDocsPropertyIds.ForgeParentId;
        public const string Forma_ItemId = KnownDocsPropertyIds.ForgeItemId;
        public const string Forma_VersionId = KnownDocsPropertyIds.ForgeVersionId;
        public const string Forma_VersionNumber = KnownDocsPropertyIds.ForgeVersionNumber;
    }
}
