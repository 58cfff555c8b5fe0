using System;
using System.Diagnostics;
using System.IO;
using Melvitia.Common.Contracts.Interfaces;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class AddInProcessIdentityTests
{
    [Fact]
    public void ClearingRemovesOnlyTheFilesOfEndedProcesses()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        var identity = new AddInProcessIdentity("Drive-1.0", folder);
        int running = Process.GetCurrentProcess().Id;
        identity.WriteAddInProcessIdentity(running, "DataSourceConnector", "Docs", "Docs 1", new[] { "extra" });
        identity.WriteAddInProcessIdentity(int.MaxValue, "DataSourceConnector", "Docs", "Docs 2");

        int cleared = identity.ClearAllOrphanedAddInProcessIdentities();

        Assert.Equal(1, cleared);
        Assert.Equal(new[] { "Drive-1.0", "DataSourceConnector", "Docs", "Docs 1", "extra" }, File.ReadAllLines(Path.Combine(folder, running + ".id")));
        Directory.Delete(folder, true);
    }
}
