using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Runs several collectors into one folder; all run even when some fail, and the failures come out together.</summary>
public sealed class FileCollectors : IFileCollector
{
    private readonly IReadOnlyList<IFileCollector> _collectors;

    public FileCollectors(params IFileCollector[] collectors)
        : this((IEnumerable<IFileCollector>)collectors)
    {
    }

    public FileCollectors(IEnumerable<IFileCollector> collectors)
    {
        _collectors = collectors.ToList();
    }

    /// <exception cref="AggregateException">One or more collectors failed.</exception>
    public void CollectTo(string directoryFullPath)
    {
        var failures = new List<Exception>();
        foreach (var collector in _collectors)
        {
            try
            {
                collector.CollectTo(directoryFullPath);
            }
            catch (AggregateException ex)
            {
                failures.AddRange(ex.InnerExceptions);
            }
            catch (FileCollectorException ex)
            {
                failures.Add(ex);
            }
        }

        if (failures.Count > 0)
        {
            throw new AggregateException(failures);
        }
    }
}
