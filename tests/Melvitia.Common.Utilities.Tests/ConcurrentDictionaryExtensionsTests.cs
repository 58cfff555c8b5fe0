using System.Collections.Concurrent;
using System.Collections.Generic;
using Melvitia.Common.Utilities.ExtensionMethods;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class ConcurrentDictionaryExtensionsTests
{
    [Fact]
    public void An_entry_is_removed_only_while_it_still_holds_the_given_value()
    {
        var dictionary = new ConcurrentDictionary<string, int> { ["a"] = 1 };

        Assert.False(dictionary.TryRemove(new KeyValuePair<string, int>("a", 2)));
        Assert.True(dictionary.ContainsKey("a"));

        Assert.True(dictionary.TryRemove(new KeyValuePair<string, int>("a", 1)));
        Assert.False(dictionary.ContainsKey("a"));
    }
}
