/*
 * Turns an exception from a cloud update into a short label, a longer description and an error
 * flag for the troubleshooting dialog. The injected mapper classifies the exception, and a switch
 * picks the matching resource strings. Every case but NotAttempted wraps its label in a shared
 * label format. The exception's message is then appended to the description under a details
 * heading, except when the exception is null or a short/long name conflict, and the three values
 * are returned as a CloudUpdatesFormattedError.
 */
using Autodesk.Extensions;
using CloudFileApi;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.Exceptions;
using System;
using System.Globalization;
using System.Text;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates
{
    internal sealed class CloudUpdatesExceptionFormatter : ICloudUpdatesExceptionFormatter
    {
        /// <summary>
        /// Classifies exceptions into RemoteToLocalExceptionType values; the switch below depends
        /// entirely on its answer.
        /// </summary>
        private readonly IRemoteToLocalExceptionMapper _mapper;

        public CloudUpdatesExceptionFormatter(IRemoteToLocalExceptionMapper mapper)
        {
            Check.IsNotNull(mapper, nameof(mapper));
            _mapper = mapper;
        }

        public CloudUpdatesFormattedError FormatException(Exception exception)
        {
            string label;
            string body;
            bool isError;
            // Defaults to true; only the NotAttempted case turns it off, so that label is shown
            // without the label format.
            bool showLabelAsWarning = true;

            switch (_mapper.MapException(exception))
            {
                case Common.Contracts.Currency.RemoteToLocalExceptionType.NotAttempted:
                    label = Properties.Resources.TroubleshootingCloudUpdatesFormatting_NotAttempted_Short;
                    body = Properties.Resources.TroubleshootingCloudUpdatesFormatting_NotAttempted_Long;
                    isError = false;
                    showLabelAsWarning = false;
                    break;
                case Common.Contracts.Currency.RemoteToLocalExceptionType.SharingViolation:
                    label = Properties.Resources.TroubleshootingCloudUpdatesFormatting_FileOpen_Short;
                    body = Properties.Resources.TroubleshootingCloudUpdatesFormatting_FileOpen_Long;
                    isError = true;
                    break;
                case Common.Contracts.Currency.RemoteToLocalExceptionType.FileConvention:
                    label = Properties.Resources.TroubleshootingCloudUpdatesFormatting_InvalidName_Short;
                    body = Properties.Resources.TroubleshootingCloudUpdatesFormatting_InvalidName_Long;
                    isError = true;
                    break;
                // LocalChanges and ScanPending count as non-errors, like NotAttempted; every other
                // case sets isError to true.
                case Common.Contracts.Currency.RemoteToLocalExceptionType.LocalChanges:
                    label = Properties.Resources.TroubleshootingCloudUpdatesFormatting_UnresolvedLocalChanges_Short;
                    body = Properties.Resources.TroubleshootingCloudUpdatesFormatting_UnresolvedLocalChanges_Long;
                    isError = false;
                    break;
                case Common.Contracts.Currency.RemoteToLocalExceptionType.ScanPending:
                    label = Properties.Resources.TroubleshootingCloudUpdatesFormatting_ScanPending_Short;
                    body = Properties.Resources.TroubleshootingCloudUpdatesFormatting_ScanPending_Long;
                    isError = false;
                    break;
                // Matches only when the mapper reports a name conflict and the exception really is
                // a ShortLongNameConflictException; a name conflict on any other exception type
                // falls through to the unexpected-error default. The existing long name is
                // inserted into the long message using the current culture.
                case Common.Contracts.Currency.RemoteToLocalExceptionType.NameConflict when exception is ShortLongNameConflictException shortLongConflict:
                    label = Properties.Resources.TroubleshootingCloudUpdatesFormatting_NameConflict_Short;
                    body = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TroubleshootingCloudUpdatesFormatting_NameConflict_Long, shortLongConflict.ExistingLongName);
                    isError = true;
                    break;
                // Covers unmapped types and the unmatched NameConflict case above.
                default:
                    label = Properties.Resources.TroubleshootingCloudUpdatesFormatting_UnexpectedError_Short;
                    body = Properties.Resources.TroubleshootingCloudUpdatesFormatting_UnexpectedError_Long;
                    isError = true;
                    break;
            }

            string format = label;

            if (showLabelAsWarning)
            {
                // Example: for a SharingViolation, the FileOpen short text is inserted into the
                // label format resource, and that result becomes the returned Label.
                format = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TroubleshootingCloudUpdatesFormatting_LabelFormat, label);
            }

            var bodyBuilder = new StringBuilder();
            bodyBuilder.Append(body);

            // Don't append the details to the bodyContent if the exception is a ShortLongNameConflictException
            if (!(exception is null) && !(exception is ShortLongNameConflictException))
            {
                // Two line breaks leave a blank line between the explanation and the details
                // heading; the raw exception message follows the heading.
                bodyBuilder.AppendLine();
                bodyBuilder.AppendLine();
                bodyBuilder.AppendLine(Properties.Resources.TroubleshootingCloudUpdatesFormatting_ErrorDetails);
                bodyBuilder.Append(exception.Message.ToString(CultureInfo.CurrentCulture));
            }

            // The result carries the formatted label, not the raw one; its constructor checks that
            // neither the label nor the built description is blank.
            return new CloudUpdatesFormattedError(format, bodyBuilder.ToString(), isError);
        }
    }
}
