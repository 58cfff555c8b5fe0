using System.Collections.Generic;
using Melvitia.Server.Core.Utils;
using Xunit;

namespace Melvitia.Server.Core.Tests
{
    public class AdminServicesUtilitiesTests
    {
        [Fact]
        public void AMissingHelperProgramGivesAnExceptionStatus()
        {
            // The test's folder holds no AdminServices.exe beside the core's assembly.
            var result = AdminServicesUtilities.StartDependentWindowsServices(null, null, new List<string> { "FileSystemMonitorService" });

            Assert.Equal(StatusType.Exception, result.Status);
            Assert.NotEmpty(result.ErrorMessage);
        }
    }
}
