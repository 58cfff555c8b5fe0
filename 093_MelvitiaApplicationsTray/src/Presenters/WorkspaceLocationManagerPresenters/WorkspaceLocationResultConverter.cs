/*
 * Turns a WorkspaceLocationChangeResultEnum into the three strings a user-facing message needs:
 * body text, subtitle and title. Each method is a switch over the same members. Some cases format
 * a resource with the short product name from the branding resources and with workspace paths read
 * from the injected manager at call time. Any value without a case throws
 * InvalidOperationException, so a new enum member needs a case in all three methods.
 */
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using System;
using System.Globalization;
using BrandingResources = Melvitia.Branding.Properties.Resources;

namespace Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters
{
    public class WorkspaceLocationResultConverter : IWorkspaceLocationResultConverter
    {
        /// <summary>
        /// Queried for PendingWorkspaceLocation and WorkspacePath each time a message is built, so
        /// the text reflects the manager's state at the moment of conversion.
        /// </summary>
        private readonly IWorkspaceLocationManager _workspaceLocationManager;

        public WorkspaceLocationResultConverter(IWorkspaceLocationManager workspaceLocationManager)
        {
            // The constructor rejects a null manager through Check.IsNotNull before storing it.
            Check.IsNotNull(workspaceLocationManager, "workspaceLocationManager");

            _workspaceLocationManager = workspaceLocationManager;
        }

        /// <summary>
        /// Returns the body text for a result, or null for UnableToDeleteInstanceXml,
        /// RestartRequired, Cancelled and RequiresAdministrator, so callers must handle a null
        /// body; the subtitle and title still have values for those results.
        /// </summary>
        public string ConvertResultToUserTextString(WorkspaceLocationChangeResultEnum result)
        {
            switch (result)
            {
                case WorkspaceLocationChangeResultEnum.Success:
                    // Success formats with the product name as {0} and the manager's
                    // PendingWorkspaceLocation as {1}; this is the only body text that uses the
                    // pending path.
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerNewLocationChosenText, BrandingResources.ProductNameShort, _workspaceLocationManager.PendingWorkspaceLocation);
                case WorkspaceLocationChangeResultEnum.PathTooLong:
                    return Resources.WorkspaceManagerPathTooLongText;
                case WorkspaceLocationChangeResultEnum.DirectoryNotFound:
                    return Resources.WorkspaceManagerDirectoryNotFoundText;
                case WorkspaceLocationChangeResultEnum.NotFixedDrive:
                    return Resources.WorkspaceManagerNotFixedDriveText;
                case WorkspaceLocationChangeResultEnum.AccessDenied:
                    return Resources.WorkspaceManagerAccessDeniedText;
                case WorkspaceLocationChangeResultEnum.DefaultLocationInUse:
                    // Both in-use cases show the current WorkspacePath. DefaultLocationInUse
                    // passes the product name first, which makes the path {1}, while
                    // CurrentLocationInUse passes the path alone as {0}; each resource's
                    // placeholders must match that order.
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerUnableToFindLastUsedWorkspaceText, BrandingResources.ProductNameShort, _workspaceLocationManager.WorkspacePath);
                case WorkspaceLocationChangeResultEnum.CurrentLocationInUse:
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerUnableToAccessLastUsedWorkspaceText, _workspaceLocationManager.WorkspacePath);
                case WorkspaceLocationChangeResultEnum.UnableToDeleteInstanceXml:
                    // No body text for this result; the subtitle method supplies its message.
                    return null;
                case WorkspaceLocationChangeResultEnum.RestartRequired:
                    return null; // not producing a user facing message
                case WorkspaceLocationChangeResultEnum.Offline:
                    // Offline and HasSubscriptions mention only the product name, not any path.
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerOfflineText, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.DirectoryJunction:
                    return Resources.WorkspaceManagerDirectoryJunctionText;
                case WorkspaceLocationChangeResultEnum.NotEmpty:
                    return Resources.WorkspaceManagerDirectoryNotEmptyText;
                case WorkspaceLocationChangeResultEnum.HasSubscriptions:
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerHasSubscriptionsText, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.Cancelled:
                    return null; // not producing a user facing message
                case WorkspaceLocationChangeResultEnum.InvalidPath:
                    return Resources.WorkspaceManagerInvalidPathText;
                case WorkspaceLocationChangeResultEnum.RequiresAdminFlowInstructions:
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerAdminChangeInstructionsText, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.RequiresAdministrator:
                    // RequiresAdministrator likewise has no body here; its path and product name
                    // appear in the subtitle instead.
                    return null;
                default:
                    // Reached by any value not listed, such as an enum member added later or an
                    // integer cast to the enum.
                    throw new InvalidOperationException("Unexpected WorkspaceLocationManagerResult enum");
            }
        }

        /// <summary>
        /// Returns a non-null subtitle for every listed result, unlike the body text; four cases
        /// are formatted and the rest are plain resources.
        /// </summary>
        public string ConvertResultToSubtitleString(WorkspaceLocationChangeResultEnum result)
        {
            switch (result)
            {
                case WorkspaceLocationChangeResultEnum.Success:
                    return Resources.WorkspaceManagerNewLocationChosenSubtitle;
                case WorkspaceLocationChangeResultEnum.PathTooLong:
                    return Resources.WorkspaceManagerPathTooLongSubtitle;
                case WorkspaceLocationChangeResultEnum.DirectoryNotFound:
                    return Resources.WorkspaceManagerDirectoryNotFoundSubtitle;
                case WorkspaceLocationChangeResultEnum.NotFixedDrive:
                    return Resources.WorkspaceManagerNotFixedDriveSubtitle;
                case WorkspaceLocationChangeResultEnum.AccessDenied:
                    return Resources.WorkspaceManagerAccessDeniedSubtitle;
                case WorkspaceLocationChangeResultEnum.DefaultLocationInUse:
                    // Both in-use cases format only the product name here; the path appears in the
                    // body text.
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerUnableToFindLastUsedWorkspaceSubtitle, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.CurrentLocationInUse:
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerUnableToAccessLastUsedWorkspaceSubtitle, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.UnableToDeleteInstanceXml:
                    return Resources.WorkspaceManagerUnableToDeleteInstanceXmlSubtitle;
                case WorkspaceLocationChangeResultEnum.RestartRequired:
                    return Resources.WorkspaceManagerPendingActionsSubtitle;
                case WorkspaceLocationChangeResultEnum.Offline:
                    return Resources.WorkspaceManagerOfflineSubtitle;
                case WorkspaceLocationChangeResultEnum.DirectoryJunction:
                    return Resources.WorkspaceManagerDirectoryJunctionSubtitle;
                case WorkspaceLocationChangeResultEnum.NotEmpty:
                    return Resources.WorkspaceManagerDirectoryNotEmptySubtitle;
                case WorkspaceLocationChangeResultEnum.HasSubscriptions:
                    return Resources.WorkspaceManagerHasSubscriptionsSubtitle;
                case WorkspaceLocationChangeResultEnum.Cancelled:
                    return Resources.WorkspaceManagerGenericErrorTitle;
                case WorkspaceLocationChangeResultEnum.InvalidPath:
                    return Resources.WorkspaceManagerInvalidPathSubtitle;
                case WorkspaceLocationChangeResultEnum.RequiresAdminFlowInstructions:
                    // For the admin flow instructions, the subtitle carries the product name as
                    // {0} and the pending location as {1}, while the matching body text carries
                    // only the product name.
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerAdminChangeInstructionsSubtitle, BrandingResources.ProductNameShort, _workspaceLocationManager.PendingWorkspaceLocation);
                case WorkspaceLocationChangeResultEnum.RequiresAdministrator:
                    // The argument order is reversed from the case above: the current
                    // WorkspacePath is {0} and the product name is {1}.
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerUnableToChangeAdminImposed, _workspaceLocationManager.WorkspacePath, BrandingResources.ProductNameShort);
                default:
                    throw new InvalidOperationException("Unexpected WorkspaceLocationManagerResult enum");
            }
        }

        /// <summary>
        /// Success has its own title. PathTooLong, DirectoryNotFound, NotFixedDrive, AccessDenied,
        /// DirectoryJunction and NotEmpty share the generic error title. The two in-use cases and
        /// the admin flow format a title with the product name, and every other listed result uses
        /// the unable-to-change title.
        /// </summary>
        public string ConvertResultToTitleString(WorkspaceLocationChangeResultEnum result)
        {
            switch (result)
            {
                case WorkspaceLocationChangeResultEnum.Success:
                    return Resources.WorkspaceManagerNewLocationSuccessTitle;
                case WorkspaceLocationChangeResultEnum.PathTooLong:
                    return Resources.WorkspaceManagerGenericErrorTitle;
                case WorkspaceLocationChangeResultEnum.DirectoryNotFound:
                    return Resources.WorkspaceManagerGenericErrorTitle;
                case WorkspaceLocationChangeResultEnum.NotFixedDrive:
                    return Resources.WorkspaceManagerGenericErrorTitle;
                case WorkspaceLocationChangeResultEnum.AccessDenied:
                    return Resources.WorkspaceManagerGenericErrorTitle;
                case WorkspaceLocationChangeResultEnum.DefaultLocationInUse:
                    // Both in-use cases produce the same title and differ only in subtitle and
                    // body.
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerUnableToStartTitle, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.CurrentLocationInUse:
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerUnableToStartTitle, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.UnableToDeleteInstanceXml:
                    return Resources.WorkspaceManagerUnableToChangeTitle;
                case WorkspaceLocationChangeResultEnum.RestartRequired:
                    return Resources.WorkspaceManagerUnableToChangeTitle;
                case WorkspaceLocationChangeResultEnum.Offline:
                    return Resources.WorkspaceManagerUnableToChangeTitle;
                case WorkspaceLocationChangeResultEnum.DirectoryJunction:
                    return Resources.WorkspaceManagerGenericErrorTitle;
                // The case order here differs from the other two methods, which changes nothing
                // because each case is matched by value.
                case WorkspaceLocationChangeResultEnum.Cancelled:
                    return Resources.WorkspaceManagerUnableToChangeTitle;
                case WorkspaceLocationChangeResultEnum.NotEmpty:
                    return Resources.WorkspaceManagerGenericErrorTitle;
                case WorkspaceLocationChangeResultEnum.HasSubscriptions:
                    return Resources.WorkspaceManagerUnableToChangeTitle;
                case WorkspaceLocationChangeResultEnum.InvalidPath:
                    return Resources.WorkspaceManagerUnableToChangeTitle;
                case WorkspaceLocationChangeResultEnum.RequiresAdminFlowInstructions:
                    return string.Format(CultureInfo.CurrentCulture, Resources.WorkspaceManagerAdminChangeInstructionsTitle, BrandingResources.ProductNameShort);
                case WorkspaceLocationChangeResultEnum.RequiresAdministrator:
                    return Resources.WorkspaceManagerUnableToChangeTitle;
                default:
                    // As in the other methods, an unlisted value throws instead of returning a
                    // fallback title.
                    throw new InvalidOperationException("Unexpected WorkspaceManagerResult enum");
            }
        }
    }
}
