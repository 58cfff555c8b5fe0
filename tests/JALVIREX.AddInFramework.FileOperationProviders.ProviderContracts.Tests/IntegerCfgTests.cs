using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts;
using Xunit;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.Tests
{
    public class IntegerCfgTests
    {
        [Fact]
        public void Constructor_RejectsDefaultOutsideRange()
        {
            var error = Assert.Throws<ArgumentException>(() => new IntegerCfg(1, 10, 5, false, 11));

            Assert.Equal("The default value must be between the minimum and the maximum.", error.Message);
        }
    }
}
