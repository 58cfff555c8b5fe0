using System;
using Autodesk.Common.Windows.Security;
using Xunit;

namespace Autodesk.Common.Tests;

public class UacTests
{
    [Fact]
    public void ElevationFollowsTheAccountOutsideWindows()
    {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            return;
        var isRoot = Environment.UserName == "root";
        Assert.Equal(isRoot, Uac.IsRunningAsAdmin());
        Assert.Equal(isRoot, Uac.IsProcessElevated());
        if (isRoot)
            Assert.True(Uac.IsUserInAdminGroup());
    }
}
