using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JALVIREX.Core;
using Melvitia.Core.Jalvirex;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

[Collection(nameof(TrayFixture))]
public class JalvirexAddInProcessTests
{
    private readonly TrayFixture _tray;

    public JalvirexAddInProcessTests(TrayFixture tray)
    {
        _tray = tray;
    }

    /// <summary>
    /// The tray's start of the file-operation host (its pipeline folder left blank: the program's folder, where the build
    /// lays out AddInProcess/&lt;Name&gt;) starts the OMV add-in process, which reads an .omv file's references. The host's WCF
    /// service, through which the tray then calls it, can't be hosted under Mono (EnsureOrderedDispatch), so the references
    /// are read from the core that start runs in this process.
    /// </summary>
    [Fact]
    public async Task TheTraysStartOfTheHostReadsAnOmvFilesReferencesThroughTheLaidOutAddIn()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tray-omv-" + Guid.NewGuid().ToString("N"))).FullName;
        File.WriteAllText(Path.Combine(folder, "part.stl"), "solid");
        File.WriteAllLines(Path.Combine(folder, "job.omv"), new[] { "HEADER", "CADFILENAME part.stl" });

        await Record.ExceptionAsync(() => Task.Run(() => _tray.Provider.GetRequiredService<IJalvirexServiceStarter>().StartServiceAsync()));
        try
        {
            var result = FileOperationManager.Instance.References.GetReferences(Path.Combine(folder, "job.omv"), new Dictionary<string, string>());

            Assert.Equal(Path.Combine(folder, "part.stl"), Assert.Single(result.FileReferences).FullPath);
        }
        finally
        {
            // The tray's stop rethrows a start that failed so before it stops the core: disposing the client stops it and its add-ins.
            ((IDisposable)_tray.Provider.GetRequiredService<IJalvirexUtilities>().JalvirexApi).Dispose();
        }
    }
}
