using System.Threading;
using System.Threading.Tasks;

using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Serves attribute value lists too large to fetch at once, one page at a time.
/// </summary>
public interface ILargeListItemSearch
{
    /// <summary>
    /// Search large list attribute values for provided query, and return those result in the form a paginated result.
    /// </summary>
    Task<ListItemPage> SearchListItemsAsync(string projectId, int attributeId, string query, int offset, int limit, CancellationToken ct);
}
