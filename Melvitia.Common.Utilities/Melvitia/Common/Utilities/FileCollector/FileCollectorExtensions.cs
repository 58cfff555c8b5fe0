using System;
using System.IO;

namespace Melvitia.Common.Utilities.FileCollector;

public static class FileCollectorExtensions
{
    /// <summary>The same collector, putting its files into a subfolder of the given name.</summary>
    public static IFileCollector ToSubdirectory(this IFileCollector collector, string subdirectoryName)
        => new SubdirectoryFileCollector(collector, subdirectoryName);

    private sealed class SubdirectoryFileCollector : IFileCollector
    {
        private readonly IFileCollector _inner;
        private readonly string _name;

        public SubdirectoryFileCollector(IFileCollector inner, string name)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _name = name;
        }

        public void CollectTo(string directoryFullPath)
        {
            var target = Path.Combine(directoryFullPath, _name);
            Directory.CreateDirectory(target);
            _inner.CollectTo(target);
        }
    }
}
