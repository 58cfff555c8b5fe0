/*
 * Declares the extra properties a Forma drive can expose and which of them are shown by default.
 * Each definition is a static instance built once from an id, a localized display name from the
 * resources, a data type and, for some, the user-editable flag. The instance lists reference those
 * same static instances. As a result, the ids in the default API and NSE lists come from the same
 * definitions that AvailablePropertyDefinitions exposes, and every one of those ids also appears
 * in that list.
 */
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Resources = Melvitia.RemoteFileSystem.Forma.Properties.Resources;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// The drive additional property settings for Forma.
    /// </summary>
    public sealed class FormaPropertySettings : IDriveAdditionalPropertySettings
    {
        /// <summary>
        /// A string definition built without the user-editable flag, so it keeps the constructor's
        /// default.
        /// </summary>
        private static PropertyDefinition BimProjectType { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.BimProjectType", Resources.PropertyDisplayName_BimProjectType, PropertyDataType.String);
        
        /// <summary>
        /// A user-editable string whose id is also in the default API list.
        /// </summary>
        private static PropertyDefinition PropertyDescription { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.Description", Resources.PropertyDisplayName_Description, PropertyDataType.String, isEditableByUser: true);

        /// <summary>
        /// An editable DateTime. The Cloud timestamps are kept separate from the Original pair
        /// below.
        /// </summary>
        private static PropertyDefinition PropertyCloudCreatedAt { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.CloudCreatedAt", Resources.PropertyDisplayName_CloudCreatedAt, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// An editable DateTime whose id is one of the four in the default NSE list.
        /// </summary>
        private static PropertyDefinition PropertyCloudLastModifiedAt { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.CloudLastModifiedAt", Resources.PropertyDisplayName_CloudLastModifiedAt, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// A string-typed definition. ForgeConstants declares conforming-status string constants
        /// whose names match this property.
        /// </summary>
        private static PropertyDefinition PropertyConformingStatus { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.ConformingStatus", Resources.PropertyDisplayName_ConformingStatus, PropertyDataType.String, isEditableByUser: true);

        /// <summary>
        /// An editable DateTime.
        /// </summary>
        private static PropertyDefinition PropertyContentsRefreshed { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.ContentsRefreshed", Resources.PropertyDisplayName_ContentsRefreshed, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// An editable Boolean.
        /// </summary>
        private static PropertyDefinition PropertyHasReferences { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.HasReferences", Resources.PropertyDisplayName_HasReferences, PropertyDataType.Boolean, isEditableByUser: true);

        /// <summary>
        /// An editable Boolean flag.
        /// </summary>
        private static PropertyDefinition PropertyIsNamingEnforced { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.IsNamingEnforced", Resources.PropertyDisplayName_IsNamingEnforced, PropertyDataType.Boolean, isEditableByUser: true);

        /// <summary>
        /// An editable DateTime.
        /// </summary>
        private static PropertyDefinition PropertyLastReferenceQuery { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.LastReferenceQuery", Resources.PropertyDisplayName_LastReferenceQuery, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// A Boolean built without the editable flag, unlike LockedAt and LockedBy.
        /// </summary>
        private static PropertyDefinition PropertyIsLocked { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.IsLocked", Resources.PropertyDisplayName_IsLocked, PropertyDataType.Boolean);

        /// <summary>
        /// An editable DateTime that sits next to LockedBy in AvailablePropertyDefinitions.
        /// </summary>
        private static PropertyDefinition PropertyLockedAt { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.LockedAt", Resources.PropertyDisplayName_LockedAt, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// An editable string. Besides VersionLabel, it is the only id present in both default
        /// lists.
        /// </summary>
        private static PropertyDefinition PropertyLockedBy { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.LockedBy", Resources.PropertyDisplayName_LockedBy, PropertyDataType.String, isEditableByUser: true);

        /// <summary>
        /// A string built without the editable flag.
        /// </summary>
        private static PropertyDefinition PropertyLockStatus { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.LockStatus", Resources.PropertyDisplayName_LockStatus, PropertyDataType.String);

        /// <summary>
        /// An editable DateTime.
        /// </summary>
        private static PropertyDefinition PropertyOriginalCreatedAt { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.OriginalCreatedAt", Resources.PropertyDisplayName_OriginalCreatedAt, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// An editable DateTime.
        /// </summary>
        private static PropertyDefinition PropertyOriginalLastModifiedAt { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.OriginalLastModifiedAt", Resources.PropertyDisplayName_OriginalLastModifiedAt, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// An editable DateTime.
        /// </summary>
        private static PropertyDefinition PropertyPermissionsRefreshed { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.PermissionsRefreshed", Resources.PropertyDisplayName_PermissionsRefreshed, PropertyDataType.DateTime, isEditableByUser: true);

        /// <summary>
        /// A string built without the editable flag.
        /// </summary>
        private static PropertyDefinition PropertyReviewState { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.ReviewState", Resources.PropertyDisplayName_ReviewState, PropertyDataType.String);

        /// <summary>
        /// A string without the editable flag whose id is in the default NSE list.
        /// </summary>
        private static PropertyDefinition PropertyUpdatedBy { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.UpdatedBy", Resources.PropertyDisplayName_UpdatedBy, PropertyDataType.String);

        /// <summary>
        /// An editable string that comes first in AvailablePropertyDefinitions and appears in both
        /// default lists.
        /// </summary>
        private static PropertyDefinition PropertyVersionLabel { get; } = new PropertyDefinition("Autodesk.DesktopConnector.Docs.VersionLabel", Resources.PropertyDisplayName_VersionLabel, PropertyDataType.String, isEditableByUser: true);

        /// <summary>
        /// The Forge definitions use bare ids without the Autodesk.DesktopConnector.Docs prefix,
        /// and all of them are built without the editable flag.
        /// </summary>
        private static PropertyDefinition PropertyForgeHubId { get; } = new PropertyDefinition("ForgeHubId", Resources.PropertyDisplayName_ForgeHubId, PropertyDataType.String);

        /// <summary>
        /// A string id definition without the editable flag.
        /// </summary>
        private static PropertyDefinition PropertyForgeItemId { get; } = new PropertyDefinition("ForgeItemId", Resources.PropertyDisplayName_ForgeItemId, PropertyDataType.String);

        /// <summary>
        /// A string id definition without the editable flag.
        /// </summary>
        private static PropertyDefinition PropertyForgeParentId { get; } = new PropertyDefinition("ForgeParentId", Resources.PropertyDisplayName_ForgeParentId, PropertyDataType.String);

        /// <summary>
        /// A string id definition without the editable flag.
        /// </summary>
        private static PropertyDefinition PropertyForgeProjectId { get; } = new PropertyDefinition("ForgeProjectId", Resources.PropertyDisplayName_ForgeProjectId, PropertyDataType.String);

        /// <summary>
        /// A string id definition without the editable flag.
        /// </summary>
        private static PropertyDefinition PropertyForgeVersionId { get; } = new PropertyDefinition("ForgeVersionId", Resources.PropertyDisplayName_ForgeVersionId, PropertyDataType.String);

        /// <summary>
        /// The only Integer-typed definition.
        /// </summary>
        private static PropertyDefinition PropertyForgeVersionNumber { get; } = new PropertyDefinition("ForgeVersionNumber", Resources.PropertyDisplayName_ForgeVersionNumber, PropertyDataType.Integer);

        /// <inheritdoc />
        public IEnumerable<PropertyDefinition> AvailablePropertyDefinitions { get; } = new []
        {
            PropertyVersionLabel,
            PropertyDescription,
            PropertyLockedBy,
            PropertyLockedAt,
            PropertyOriginalCreatedAt,
            PropertyOriginalLastModifiedAt,
            PropertyCloudCreatedAt,
            PropertyCloudLastModifiedAt,
            PropertyContentsRefreshed,
            PropertyPermissionsRefreshed,
            PropertyForgeHubId,
            PropertyForgeProjectId,
            PropertyForgeParentId,
            PropertyForgeItemId,
            PropertyForgeVersionId,
            PropertyForgeVersionNumber,
            PropertyIsNamingEnforced,
            PropertyUpdatedBy,
            PropertyLockStatus,
            PropertyIsLocked,
            BimProjectType
        };

        /// <inheritdoc />
        public IEnumerable<string> DefaultApiPropertyDefinitions { get; } = new[]
        {
            PropertyDescription.Id,
            PropertyVersionLabel.Id,
            PropertyLockedBy.Id
        };

        /// <inheritdoc />
        public IEnumerable<string> DefaultNsePropertyDefinitions { get; } = new[]
        {
            PropertyVersionLabel.Id,
            PropertyLockedBy.Id,
            PropertyCloudLastModifiedAt.Id,
            PropertyUpdatedBy.Id
        };
    }
}
