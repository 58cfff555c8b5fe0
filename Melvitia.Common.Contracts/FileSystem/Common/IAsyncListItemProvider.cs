using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IAsyncListItemProvider
{
    Task<ListItemPage> SearchAsync(string query, int offset, int limit, CancellationToken ct);
}
