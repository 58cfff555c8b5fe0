using System.Linq;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.FeatureFlags;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class FeatureFlagsTests
{
    [Theory]
    [InlineData("UseScanning", "use-scanning")]
    [InlineData("ISONamingStandardEnabled", "iso-naming-standard-enabled")]
    [InlineData("NamingStandardV2", "naming-standard-v2")]
    public void LaunchDarklyKey_IsTheNameInDashedLowerCase(string name, string key)
    {
        Assert.Equal(key, FeatureFlagUtils.GetLaunchDarklyFeatureFlagKey(name));
    }

    [Fact]
    public void Flags_SurviveTheTripThroughAdditionalInstructions()
    {
        var sent = FeatureFlagUtils.Deserialize("{\"UseScanning\":true,\"JobParallelism\":4,\"ImplicitLockingRules\":{\"inv\":[\"a\",\"b\"]}}");
        var instructions = FeatureFlagUtils.CreateAdditionalInstructions(sent);
        IFeatureFlags received = FeatureFlagUtils.Deserialize(instructions[FeatureFlagUtils.FeatureFlagsKey]);

        Assert.True(received.UseScanning);
        Assert.Equal(4, received.JobParallelism);
        Assert.Null(received.ProjectSubscriptionLimit);
        Assert.False(received.DeleteConfirmation);
        Assert.Equal(new[] { "a", "b" }, received.ImplicitLockingRules["inv"]);
        Assert.Contains(FeatureFlagUtils.GetAllFlags(received), f => f.Key == "JobParallelism" && f.Value == "4");
    }

    [Fact]
    public void AnalyticsValue_ListsEachExperimentFlag()
    {
        var flags = FeatureFlagUtils.Deserialize("{}");
        var value = new FeatureFlagToAnalyticsConverter().CreateCustomDimensionValue(flags, new[] { IFeatureFlags.FeatureFlag.OpenOnOriginal, IFeatureFlags.FeatureFlag.SaveOnOriginal });
        Assert.Equal("OpenOnOriginal=unset;SaveOnOriginal=unset", value);
    }
}
