using System;
using System.Reflection;
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALVIREX.AddInProcess.Inventor.Tests
{
    public class InventorConfigurationTests
    {
        [Fact]
        public void Configuration_OffersTheReferenceServiceForTheAddInsFiles()
        {
            var program = Assembly.Load("JALVIREX.AddInProcess.Inventor").GetType("JALVIREX.AddInProcess.Inventor.Program");
            var build = program.GetMethod("BuildServiceProvider", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string[]) }, null);
            var services = (IServiceProvider)build.Invoke(null, new object[] { new[] { "callback", "server", "IFileOperationProviderConfiguration" } });

            var configuration = services.GetRequiredService<IFileOperationProviderConfiguration>();

            Assert.Equal(new[] { ".iam", ".ipt", ".idw", ".ipn", ".dwg", ".ipj" }, configuration.FileReferenceServiceConfiguration.SupportedExtensions.Value);
        }
    }
}
