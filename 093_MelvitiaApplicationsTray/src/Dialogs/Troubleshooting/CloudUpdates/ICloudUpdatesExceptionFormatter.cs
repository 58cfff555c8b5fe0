/*
 * Converts any Exception into a CloudUpdatesFormattedError for the troubleshooting dialog.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates
{
    public interface ICloudUpdatesExceptionFormatter
    {
        CloudUpdatesFormattedError FormatException(Exception exception);
    }
}
