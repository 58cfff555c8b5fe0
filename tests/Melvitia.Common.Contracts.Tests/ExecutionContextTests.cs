using Melvitia.Common.Contracts.FileSystem.Common;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class ExecutionContextTests
{
    [Fact]
    public void MissingApplicationFieldsAreUnknown()
    {
        var application = new ExecutionContext(new ExecutionContext.ExternalApplicationInfo("Inventor", " ", null)).ExternalApplication;

        Assert.Equal(("Inventor", "U", "U"), (application.ApplicationName, application.ApplicationVersion, application.Bitness));
        Assert.Equal("U", ExecutionContext.Empty.ExternalApplication.ApplicationName);
    }
}
