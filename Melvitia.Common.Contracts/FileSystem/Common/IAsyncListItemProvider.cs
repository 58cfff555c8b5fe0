using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IAsyncListItemProvider
{
    Task<ListItemPage> SearchAsync(string query, int offset, int limit, CancellationToken ct);
}
