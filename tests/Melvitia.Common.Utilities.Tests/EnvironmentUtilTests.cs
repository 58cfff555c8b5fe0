using System;
using System.Linq;
using Melvitia.Common.Utilities;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public sealed class EnvironmentUtilTests
{
    [Fact]
    public void GetEnvironmentVariable_ReadsTheProcessValue_AndGivesNullForAnUnsetName()
    {
        string name = "MCU_TEST_" + Guid.NewGuid().ToString("N");
        Assert.Null(EnvironmentUtil.GetEnvironmentVariable(name));

        Environment.SetEnvironmentVariable(name, @"C:\Logs");
        try
        {
            Assert.Equal(@"C:\Logs", EnvironmentUtil.GetEnvironmentVariable(name));
        }
        finally
        {
            Environment.SetEnvironmentVariable(name, null);
        }

        Assert.Throws<ArgumentException>(() => EnvironmentUtil.GetEnvironmentVariable(""));
    }

    [Fact]
    public void ArrayEnumerable_GivesTheItemsInOrder_WithoutExposingTheArray()
    {
        var items = new[] { "workspace", "user selection" };
        var sequence = new ArrayEnumerable<string>(items);

        Assert.Equal(items, sequence.ToArray());
        Assert.False(sequence is string[]);
    }
}
