using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Exports a Windows event log (with wevtutil) as &lt;log name&gt;.evtx.</summary>
public sealed class EventLogExportFileCollector : IFileCollector
{
    private readonly string _logName;

    public EventLogExportFileCollector(string logName)
    {
        _logName = logName ?? throw new ArgumentNullException(nameof(logName));
    }

    public void CollectTo(string directoryFullPath)
    {
        var target = Path.Combine(directoryFullPath, _logName + ".evtx");
        var startInfo = new ProcessStartInfo("wevtutil.exe", $"epl \"{_logName}\" \"{target}\" /ow:true")
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardError = true
        };

        try
        {
            using var process = System.Diagnostics.Process.Start(startInfo) ?? throw new FileCollectorException($"Could not export the event log '{_logName}'.", null);
            var error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new FileCollectorException($"Could not export the event log '{_logName}': {error.Trim()}", null);
            }
        }
        catch (Win32Exception ex)
        {
            throw new FileCollectorException($"Could not export the event log '{_logName}'.", ex);
        }
    }
}
