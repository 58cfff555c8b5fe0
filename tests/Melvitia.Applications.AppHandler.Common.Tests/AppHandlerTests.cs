using System;
using Melvitia.Applications.AppHandler.Common;
using Xunit;

namespace Melvitia.Applications.AppHandler.Common.Tests
{
    public class AppHandlerTests
    {
        [Fact]
        public void RegistrationWritesTheLaunchCommandThatVerifyAccepts()
        {
            var name = "cdx-test-" + Guid.NewGuid().ToString("N");
            // Windows always has this key; Mono's registry starts empty.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Classes").Dispose();
            using (var classes = AppHandlerRegistry.OpenClasses(true, true))
            using (var protocol = classes.CreateSubKey(name))
            {
                AppHandlerRegistry.WriteShellOpenCommand(protocol, "/opt/handler/AppHandler.exe");

                Assert.True(AppHandlerRegistry.VerifyShellOpenCommand(protocol, "/opt/handler/AppHandler.exe"));
                Assert.False(AppHandlerRegistry.VerifyShellOpenCommand(protocol, "/opt/other/AppHandler.exe"));
            }

            AppHandlerRegistry.DeleteClassesSubKeyTree(true, name);

            using (var classes = AppHandlerRegistry.OpenClasses(true, false))
            {
                Assert.Null(classes.OpenSubKey(name));
            }
        }

        [Fact]
        public void LinksNeedTheCdxSchemeAndBase64Data()
        {
            Assert.True(CdxProtocolHandler.IsValidUri("cdx://open?file=a.dwg&data=" + Uri.EscapeDataString(Convert.ToBase64String(new byte[] { 1, 2 }))));
            Assert.True(CdxProtocolHandler.IsValidUri("cdx://refreshdrives"));
            Assert.False(CdxProtocolHandler.IsValidUri("http://open?file=a.dwg&data=AQI="));
            Assert.False(CdxProtocolHandler.IsValidUri("cdx://open?file=a.dwg&data=not*base64"));
            Assert.False(CdxProtocolHandler.IsValidUri("cdx://open?file=a.dwg"));
        }
    }
}
