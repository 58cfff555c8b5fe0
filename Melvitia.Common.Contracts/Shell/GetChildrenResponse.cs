using System.Collections.Generic;
using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.Common.Contracts.Shell;

/// <summary>The children of a folder, and the text to show instead when there are none because listing failed.</summary>
public sealed class GetChildrenResponse
{
    public GetChildrenResponse(IEnumerable<IShellItem> shellItems, string? emptyFolderMessage)
    {
        IShellItems = shellItems;
        EmptyFolderMessage = emptyFolderMessage;
    }

    public IEnumerable<IShellItem> IShellItems { get; }

    public string? EmptyFolderMessage { get; }
}
