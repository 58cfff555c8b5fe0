using System;
using System.Linq;
using callback.ShellBoost.Core;
using Melvitia.Common.Utilities.Collections;
using Xunit;

namespace Melvitia.ShellBoost.Tests
{
    public class ComparisonTests
    {
        [Theory]
        [InlineData(-7, CompareIdReturnValue.LeftPrecedesRight)]
        [InlineData(0, CompareIdReturnValue.LeftEqualsRight)]
        [InlineData(3, CompareIdReturnValue.LeftFollowsRight)]
        public void ComparisonSignBecomesTheShellValue(int comparison, CompareIdReturnValue expected)
        {
            Assert.Equal(expected, comparison.ToCompareIdReturnValue());
        }

        [Fact]
        public void DistinctMergesValuesTheFunctionCallsEqual()
        {
            var comparer = new EqualityOnlyEqualityComparer<string>((a, b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase));

            var distinct = new[] { "Drive", "drive", "Other", "DRIVE" }.Distinct(comparer).ToArray();

            Assert.Equal(new[] { "Drive", "Other" }, distinct);
        }
    }
}
