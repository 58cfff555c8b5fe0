using System;
using System.Collections.Generic;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.Common.Utilities.ExtensionMethods;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class DependencyInjectionTests
{
    private interface IService { }

    private sealed class First : IService { }

    private sealed class Second : IService { }

    [Fact]
    public void KeyedServiceSelector_ReturnsTheInstanceMappedToTheKey()
    {
        var second = new Second();
        var selector = new KeyedServiceSelector<string, IService>(
            new[] { new KeyedServiceType<string, IService>("a", typeof(First)), new KeyedServiceType<string, IService>("b", typeof(Second)) },
            new IService[] { new First(), second },
            new[] { "a", "b" });
        Assert.Same(second, selector.Select("b"));
        Assert.Throws<KeyNotFoundException>(() => selector.Select("c"));
    }

    [Fact]
    public void KeyedServiceSelector_RefusesAKnownKeyWithoutMapping()
    {
        Assert.Throws<InvalidOperationException>(() => new KeyedServiceSelector<string, IService>(
            new[] { new KeyedServiceType<string, IService>("a", typeof(First)) },
            new IService[] { new First() },
            new[] { "a", "b" }));
    }

    private sealed class Argument
    {
    }

    private sealed class WithArgument : IService
    {
        public WithArgument(First first, Argument argument)
        {
            First = first;
            Argument = argument;
        }

        public First First { get; }

        public Argument Argument { get; }
    }

    [Fact]
    public void AddSingletonWithArgType_MakesTheArgumentAndResolvesTheRest()
    {
        var services = new ServiceCollection().AddSingleton<First>();
        services.AddSingletonWithArgType<IService, WithArgument, Argument>();
        using var provider = services.BuildServiceProvider();

        var service = (WithArgument)provider.GetRequiredService<IService>();
        Assert.Same(provider.GetRequiredService<First>(), service.First);
        Assert.NotNull(service.Argument);
        Assert.Same(service, provider.GetRequiredService<IService>());
    }

    [Fact]
    public void AddSingletonReuseImplementation_SharesOneInstance()
    {
        var services = new ServiceCollection();
        services.AddSingletonReuseImplementation<IService, First>();
        using var provider = services.BuildServiceProvider();
        Assert.Same(provider.GetRequiredService<First>(), provider.GetRequiredService<IService>());
    }
}
