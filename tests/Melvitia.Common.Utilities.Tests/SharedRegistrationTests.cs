using Melvitia.Common.Utilities.ExtensionMethods;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class SharedRegistrationTests
{
    private interface IReader { }

    private interface IWriter { }

    private sealed class Store : IReader, IWriter { }

    [Fact]
    public void AddSingletonWithTwoServices_BothResolveToOneInstance()
    {
        using var provider = new ServiceCollection().AddSingleton<IReader, IWriter, Store>().BuildServiceProvider();

        var reader = provider.GetRequiredService<IReader>();
        Assert.Same(reader, provider.GetRequiredService<IWriter>());
        Assert.Same(reader, provider.GetRequiredService<Store>());
    }

    [Fact]
    public void AddScopedWithTwoServices_SharesWithinAScopeOnly()
    {
        using var provider = new ServiceCollection().AddScoped<IReader, IWriter, Store>().BuildServiceProvider();
        using var first = provider.CreateScope();
        using var second = provider.CreateScope();

        var reader = first.ServiceProvider.GetRequiredService<IReader>();
        Assert.Same(reader, first.ServiceProvider.GetRequiredService<IWriter>());
        Assert.NotSame(reader, second.ServiceProvider.GetRequiredService<IReader>());
    }

    [Fact]
    public void ActionDisposer_RunsItsActionOnce()
    {
        var runs = 0;
        var disposer = new ActionDisposer(() => runs++);

        disposer.Dispose();
        disposer.Dispose();

        Assert.Equal(1, runs);
    }
}
