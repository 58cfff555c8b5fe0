using Melvitia.Common.Contracts.Interfaces;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class ExpectedExceptionTests
{
    [Fact]
    public void CustomPropertiesHoldTheFieldsThatAreSet()
    {
        var exception = new ExpectedException("failed", null, "AccDocs", "E42", null);

        var properties = exception.GetCustomProperties();

        Assert.Equal("E42", properties["ErrorCode"]);
        Assert.Equal("AccDocs", properties["ErrorSource"]);
        Assert.Equal("Decide", properties["Retry"]);
        Assert.False(properties.ContainsKey("AnalyticsMessage"));
    }
}
