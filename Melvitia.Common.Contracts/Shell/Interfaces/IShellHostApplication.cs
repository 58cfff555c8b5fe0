using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

/// <summary>The host program as the shell extension sees it: the items of its drives and what can be done with them.</summary>
public interface IShellHostApplication
{
    event EventHandler<ItemRelativePathsEventArgs> ItemsCreated;

    event EventHandler<ItemRelativePathsEventArgs> ItemsUpdated;

    event EventHandler<ItemRelativePathsEventArgs> ItemsDeleted;

    event EventHandler<DirectoryUpdatedEventArgs> DirectoryUpdated;

    IShellItem GetRootFolder(IShellExecutionContext executionContext);

    CommandMap GetCommandMap();

    GetChildrenResponse GetChildren(IShellExecutionContext executionContext, IShellItem parentFolder, bool shellItemsOnly);

    IEnumerable<IShellPropertyDefinition> GetPropertyDefinitions(IShellExecutionContext executionContext);

    IEnumerable<IShellPropertyDefinition> GetTooltipPropertyDefinitions(IShellExecutionContext executionContext);

    IEnumerable<IShellPropertyDefinition> GetDetailsPanelPropertyDefinitions(IShellExecutionContext executionContext);

    IEnumerable<IShellPropertyValue> GetItemProperties(IShellExecutionContext executionContext, IShellItem item, IEnumerable<string> propertyDefinitionIds);

    IEnumerable<IShellMenuItem> GetMenus(IShellExecutionContext executionContext, IShellItem parentFolder, IEnumerable<IShellItem> selectionSet, bool isInTreeView);

    IEnumerable<IShellMenuItem> GetRootMenus(IShellExecutionContext executionContext, IShellItem parentFolder);

    void ExecuteCommand(IShellExecutionContext executionContext, IShellItem parentFolder, string commandId, IEnumerable<IShellItem> selectionSet);

    IShellItem Rename(IShellExecutionContext executionContext, IShellItem itemToRename, string newName);

    IShellItem NewFolder(IShellExecutionContext executionContext, IShellItem parentFolder);

    byte[] GetThumbnail(IShellExecutionContext executionContext, IShellItem item, int maximumSizeInPixels);

    FolderPath GetAppDataPath();

    void PrepareItemForOpen(IShellExecutionContext executionContext, RelativePath relativePath);

    IShellItem GetItemByPath(IShellExecutionContext executionContext, RelativePath relativePath);

    void DragDropBegin(IShellExecutionContext executionContext, IShellItem parentItem, IEnumerable<IShellItem> items, IShellDataObject dataObject);

    ShellDragEffects DragDropOver(IShellExecutionContext executionContext, IShellItem destination, IReadOnlyShellDataObject dataObject, int keyState, ShellDragEffects allowedEffects);

    void DragDropExecute(IShellExecutionContext executionContext, IShellItem destination, IReadOnlyShellDataObject dataObject, ShellDragEffects allowedEffects, Action onUpdate);
}
