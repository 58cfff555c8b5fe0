using System;
using Melvitia.Common.Utilities.Configuration;
using Melvitia.Common.Utilities.Parsers;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class ParsersAndConfigurationTests
{
    [Fact]
    public void ParseRange_ExpandsRangesAndKeepsSingleNumbers()
    {
        Assert.Equal(new[] { 8000, 8001, 8002, 9000 }, RangeParser.ParseRange(" 8000-8002, 9000"));
        Assert.Empty(RangeParser.ParseRange(null));
    }

    [Theory]
    [InlineData("9-1")]
    [InlineData("80a")]
    public void ParseRange_RejectsBadParts(string text)
    {
        Assert.Throws<FormatException>(() => RangeParser.ParseRange(text));
    }

    [Fact]
    public void TryConvert_ReadsInvariantTextAndRefusesTheRest()
    {
        Assert.Equal(TimeSpan.FromMinutes(90), ExeConfigurationManager.TryConvert<TimeSpan>("01:30:00"));
        Assert.True(ExeConfigurationManager.TryConvert<bool>("True"));
        Assert.Equal(1.5, ExeConfigurationManager.TryConvert<double>("1.5"));
        Assert.Null(ExeConfigurationManager.TryConvert<int>("many"));
    }
}
