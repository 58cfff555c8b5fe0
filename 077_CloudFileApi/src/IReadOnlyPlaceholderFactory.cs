using System.Collections.Generic;

namespace CloudFileApi;

/// <summary>The placeholder factory's queries, which change nothing on disk.</summary>
public interface IReadOnlyPlaceholderFactory
{
    IEnumerable<string> EnumerateFileSystemEntries(string path);

    bool ShouldDehydrate(PlaceholderAttributes placeholderAttributes);

    bool ShouldHydrate(PlaceholderAttributes placeholderAttributes);
}
