using System;
using System.ComponentModel;
using Autodesk.Common.IO;
using CloudFileApi;
using Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates;
using Melvitia.Core;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Resources = Melvitia.Applications.Tray.Properties.Resources;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>The troubleshooting dialog's cloud-updates page, with the formatter and mappers of the tray's container.</summary>
[Collection(nameof(TrayFixture))]
public sealed class CloudUpdatesPageTests
{
    private readonly TrayFixture _tray;

    public CloudUpdatesPageTests(TrayFixture tray)
    {
        _tray = tray;
    }

    [Fact]
    public void Each_remote_change_left_over_is_explained_by_its_reason()
    {
        var formatter = _tray.Provider.GetRequiredService<ICloudUpdatesExceptionFormatter>();
        string Explain(Exception failure) => formatter.FormatException(failure).Description;

        Assert.StartsWith(Resources.TroubleshootingCloudUpdatesFormatting_FileOpen_Long,
            Explain(new CloudFileApiException("The file is open elsewhere", CloudFileApiExceptionType.CouldNotObtainOplock)));
        Assert.StartsWith(Resources.TroubleshootingCloudUpdatesFormatting_InvalidName_Long,
            Explain(new CloudFileApiException("The name ends with a space", CloudFileApiExceptionType.LeadingOrTrailingWhitespace)));
        Assert.StartsWith(Resources.TroubleshootingCloudUpdatesFormatting_ScanPending_Long,
            Explain(new CantApplyRemoteChangeBecauseScanPendingException(new FileSystemPath("/Project/pending.dwg"))));
        Assert.StartsWith(Resources.TroubleshootingCloudUpdatesFormatting_UnresolvedLocalChanges_Long,
            Explain(new CloudFileApiException("Not a cloud file", new Win32Exception(376))));

        // A change that was not tried yet carries no exception: a plain notice, not an error.
        var notAttempted = formatter.FormatException(null);
        Assert.Equal(Resources.TroubleshootingCloudUpdatesFormatting_NotAttempted_Short, notAttempted.Label);
        Assert.False(notAttempted.DisplayAsError);
    }
}
