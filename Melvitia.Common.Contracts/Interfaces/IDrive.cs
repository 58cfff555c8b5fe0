using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A drive that a data-source connector offers: its owner, properties, settings and workspace.</summary>
public interface IDrive
{
    string DisplayName { get; }

    string UserId { get; }

    IEnumerable<IPropertyDefinition> AvailableProperties { get; }

    IEnumerable<string> DefaultActivePropertyIds { get; }

    IEnumerable<IPropertyDefinition> TooltipProperties { get; }

    IEnumerable<IPropertyDefinition> DetailsPanelProperties { get; }

    IEnumerable<KeyValuePair<string, string>> Settings { get; }

    bool Hidden { get; }

    /// <summary>The drive's workspace folder; null when the drive names none.</summary>
    FolderPath WorkspaceLocation { get; }

    string RootId { get; }
}
