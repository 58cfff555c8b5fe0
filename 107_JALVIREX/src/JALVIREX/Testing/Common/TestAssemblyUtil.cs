using JALVIREX.Client.SDK.Common;
using JALVIREX.Common.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;

namespace JALVIREX.Testing.Common
{
    /// <summary>
    /// Assembly util
    /// </summary>
    [TestClass]
    public class TestAssemblyUtil
    {
        /// <summary>
        /// Gets or sets the test context.
        /// </summary>
        /// <value>
        /// The test context.
        /// </value>
        public TestContext TestContext { get; set; }

        /// <summary>
        /// This is called when the test assembly is initialized. Perform steps such as start JALVIREX service in self-host mode.
        /// </summary>
        [AssemblyInitialize]
        public static void TestAssemblyInit(TestContext context)
        {
            // A missing run setting falls back to "false". Any other non-boolean text makes
            // bool.Parse throw, which aborts assembly initialization.
            string isInstalled = context?.Properties["isInstalledVersion"]?.ToString() ?? "false";
            Console.WriteLine($"isInstalledVersion: {isInstalled}");
            // Wait blocks because AssemblyInitialize is synchronous. ServiceStartMode is only set
            // inside InitJalvirexAPI, so the mode check must come after it.
            JalvirexApiHelper.InitJalvirexAPI(bool.Parse(isInstalled)).Wait();

            if (JalvirexApiHelper.ServiceStartMode == JALVIREXServiceStartMode.WindowsService)
            {
                //we just install the service after init completed.
                Assert.IsTrue(WindowsServiceMonitorUtil.CheckWindowsServiceStatus());
            }
        }

        /// <summary>
        /// This is called when the assembly is about to be cleaned up. Perform cleanup steps such as stopping self-hosted services.
        /// </summary>
        [AssemblyCleanup]
        public static void TestAssemblyCleanup()
        {
            // Only windows-service mode installs the service, so only that mode removes it.
            if (JalvirexApiHelper.ServiceStartMode == JALVIREXServiceStartMode.WindowsService)
            {
                JalvirexApiHelper.UninstallWindowsService();
            }
        }
    }
}
