using System.Collections.Generic;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>One page of a searched list and the number of matches in all pages.</summary>
public sealed class ListItemPage
{
    public ListItemPage(IReadOnlyList<ListItem> results, int totalResults)
    {
        Results = results;
        TotalResults = totalResults;
    }

    public IReadOnlyList<ListItem> Results { get; }

    public int TotalResults { get; }
}
