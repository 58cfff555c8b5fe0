/*
 * Wraps another IDesktopConnectorService and hands every call, event subscription and result
 * straight to it, so the wrapper behaves exactly like the wrapped instance until a subclass
 * overrides a member. The inner service is fixed once, in the constructor, and every member reads
 * that same readonly field. Most members are virtual and can be replaced one at a time. Each
 * forward calls the inner service directly rather than another member of this class, so overriding
 * one member never changes how another one behaves. The members declared from GetItemsByServerId
 * onward are not virtual and always pass through unchanged.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts;

namespace Melvitia.Server.Services.DesktopConnectorService
{
    /// <summary>
    /// The class is not abstract, but its constructor is protected, so it can only be created
    /// through a subclass. A subclass picks which operations to change and inherits plain
    /// forwarding for the rest of the interface.
    /// </summary>
    internal class DesktopConnectorServiceModifierBase : IDesktopConnectorService
    {
        /// <summary>
        /// This is the only state in the class. It is readonly and set once, so the wrapped
        /// instance cannot be swapped after construction, and every forward below targets this same
        /// object.
        /// </summary>
        private readonly IDesktopConnectorService _service;

        /// <summary>
        /// The subclass passes in the service to decorate. Any object implementing the interface is
        /// accepted, including another modifier, so several wrappers can be stacked into a chain.
        /// </summary>
        protected DesktopConnectorServiceModifierBase(IDesktopConnectorService service)
        {
            // This is the only argument check in the class. Every member forwards to _service
            // without testing it again.
            Check.IsNotNull(service, nameof(service));

            _service = service;
        }

        /// <summary>
        /// The event accessors attach and detach handlers on the inner service, and the wrapper
        /// keeps no delegate list of its own. A handler added through the wrapper therefore runs
        /// whenever the inner service raises the event, and the sender it receives is whatever the
        /// inner service supplies.
        /// </summary>
        public virtual event EventHandler<ItemRelativePathsEventArgs> ItemsCreated
        {
            add => _service.ItemsCreated += value;
            // Removal has to target the same inner event as the add, or a handler subscribed
            // through the wrapper could not be detached through it. A subclass that overrides one
            // of these events must keep both accessors matched in the same way.
            remove => _service.ItemsCreated -= value;
        }

        public virtual event EventHandler<ItemRelativePathsEventArgs> ItemsUpdated
        {
            add => _service.ItemsUpdated += value;
            remove => _service.ItemsUpdated -= value;
        }

        public virtual event EventHandler<ItemRelativePathsEventArgs> ItemsDeleted
        {
            add => _service.ItemsDeleted += value;
            remove => _service.ItemsDeleted -= value;
        }

        /// <summary>
        /// DirectoryUpdated carries DirectoryUpdatedEventArgs, whereas the three item events carry
        /// ItemRelativePathsEventArgs. It is forwarded the same way, so all four events share one
        /// subscription path.
        /// </summary>
        public virtual event EventHandler<DirectoryUpdatedEventArgs> DirectoryUpdated
        {
            add => _service.DirectoryUpdated += value;
            remove => _service.DirectoryUpdated -= value;
        }

        /// <summary>
        /// The allowed drop effect and the clipboard data go through untouched, and the DropEffect
        /// that comes back is exactly the inner service's answer.
        /// </summary>
        public virtual DropEffect CanDropFilesOnContainer(ExecutionContext context, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId itemId)
        {
            return _service.CanDropFilesOnContainer(context, allowedDropEffect, clipboardData, itemId);
        }

        /// <summary>
        /// The sequence of item ids is passed on by reference and is neither enumerated nor copied
        /// here. Any deferred query behind it therefore runs inside the inner call, at whatever
        /// point and as often as the inner service enumerates it.
        /// </summary>
        public virtual CommandResult DeleteItems(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            return _service.DeleteItems(executionContext, itemIds);
        }

        /// <summary>
        /// Discover and Exit take no execution context and return nothing. A subclass that
        /// overrides them gets no result to inspect and must call the base member itself if the
        /// inner service should still run.
        /// </summary>
        public virtual void Discover()
        {
            _service.Discover();
        }

        public virtual CommandResult Download(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            return _service.Download(executionContext, itemIds);
        }

        public virtual CommandResult DropFilesOnContainer(ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container)
        {
            return _service.DropFilesOnContainer(executionContext, allowedDropEffect, clipboardData, container);
        }

        public virtual CommandResult ExecuteCommand(ExecutionContext context, Command command, CommandContext commandContext)
        {
            return _service.ExecuteCommand(context, command, commandContext);
        }

        public virtual void Exit()
        {
            _service.Exit();
        }

        public virtual void FileClosedWithinRunningProcess(ExecutionContext executionContext, int processId, string closedFilePath)
        {
            _service.FileClosedWithinRunningProcess(executionContext, processId, closedFilePath);
        }

        public virtual IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(ExecutionContext context, Guid dataSourceInstanceId)
        {
            return _service.GetAvailablePropertyDefinitions(context, dataSourceInstanceId);
        }

        /// <summary>
        /// The inner service's sequence is returned as is. If that sequence is produced lazily, its
        /// work runs when the caller enumerates it, after this method has returned. An override
        /// that wraps the base call in a try/catch or timing code would not cover that later
        /// enumeration.
        /// </summary>
        public virtual IEnumerable<Item> GetChildren(ExecutionContext executionContext, ItemId parentContainerId, ChildOptions childOptions)
        {
            return _service.GetChildren(executionContext, parentContainerId, childOptions);
        }

        public virtual IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext commandContext)
        {
            return _service.GetCommands(executionContext, commandContext);
        }

        public virtual IEnumerable<DataSourceInstance> GetDataSources(ExecutionContext executionContext)
        {
            return _service.GetDataSources(executionContext);
        }

        public virtual IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return _service.GetDefaultActivePropertyDefinitions(executionContext, dataSourceInstanceId);
        }

        public virtual IEnumerable<PropertyDefinition> GetDetailsPanelPropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return _service.GetDetailsPanelPropertyDefinitions(executionContext, dataSourceInstanceId);
        }

        /// <summary>
        /// The item id and folder handling belong entirely to the inner service. This member only
        /// returns the string it produces, including a null if the inner service returns one.
        /// </summary>
        public virtual string GetInventorProjectFileForFilesInThisFolder(ExecutionContext executionContext, ItemId itemId)
        {
            return _service.GetInventorProjectFileForFilesInThisFolder(executionContext, itemId);
        }

        public virtual FilePath GetInventorProjectFromWorkspacePaths(FilePath path)
        {
            return _service.GetInventorProjectFromWorkspacePaths(path);
        }

        public virtual Item[] GetItemsByPaths(ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
        {
            return _service.GetItemsByPaths(executionContext, dataSourceInstanceId, paths);
        }

        public virtual IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            return _service.GetItemsByPermanentIds(executionContext, permanentIds);
        }

        public virtual IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(ExecutionContext executionContext, string[] fullPathToWorkspaceItem)
        {
            return _service.GetItemsByWorkspacePaths(executionContext, fullPathToWorkspaceItem);
        }

        public virtual IEnumerable<LocalReferenceResult> GetLocalFileReferences(ExecutionContext context, ItemId parentFile)
        {
            return _service.GetLocalFileReferences(context, parentFile);
        }

        public virtual IEnumerable<ItemLocalState> GetLocalState(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            return _service.GetLocalState(executionContext, itemIds);
        }

        public virtual LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            return _service.GetLockStatus(executionContext, itemIds);
        }

        public virtual Item GetOrCreateFolder(ExecutionContext executionContext, ItemId parentFolder, string path)
        {
            return _service.GetOrCreateFolder(executionContext, parentFolder, path);
        }

        public virtual IEnumerable<ItemIdWithPermanentId> GetPermanentIds(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            return _service.GetPermanentIds(executionContext, itemIds);
        }

        /// <summary>
        /// The arrays of item ids and property definition ids are handed over as the same
        /// instances, so any change the inner service makes to them is visible to the caller.
        /// </summary>
        public virtual PropertyValues GetProperties(ExecutionContext context, ItemId[] itemIds, string[] propertyDefinitionIds, PropertySettings settings)
        {
            return _service.GetProperties(context, itemIds, propertyDefinitionIds, settings);
        }

        public virtual IEnumerable<Command> GetRootNodeCommands(ExecutionContext executionContext, CommandContext commandContext)
        {
            return _service.GetRootNodeCommands(executionContext, commandContext);
        }

        public virtual byte[] GetThumbnailBytes(ExecutionContext executionContext, ItemId itemId, int size)
        {
            return _service.GetThumbnailBytes(executionContext, itemId, size);
        }

        /// <summary>
        /// The legacy overload calls the inner GetThumbnailBytes and passes maximumSizeInPixels as
        /// its size. The dataSourceInstanceId parameter is not sent on. Because it calls _service
        /// rather than this class's GetThumbnailBytes, an override of GetThumbnailBytes in a
        /// subclass does not change what this member returns.
        /// </summary>
        public virtual byte[] GetThumbnailBytesLegacy(ExecutionContext context, Guid dataSourceInstanceId, ItemId itemId, int maximumSizeInPixels)
        {
            return _service.GetThumbnailBytes(context, itemId, maximumSizeInPixels);
        }

        public virtual IEnumerable<PropertyDefinition> GetTooltipPropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return _service.GetTooltipPropertyDefinitions(executionContext, dataSourceInstanceId);
        }

        public virtual LockResponse LockFile(ExecutionContext executionContext, ItemId itemId)
        {
            return _service.LockFile(executionContext, itemId);
        }

        /// <summary>
        /// The lock and unlock members each forward to the inner member of the same name. A
        /// subclass that changes locking must override all four of them to affect every path.
        /// </summary>
        public virtual LockResponse LockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId)
        {
            return _service.LockIfNoActionsPending(executionContext, itemId);
        }

        public virtual void OpenItemFromData(ExecutionContext executionContext, ExternalDataObject dataObject)
        {
            _service.OpenItemFromData(executionContext, dataObject);
        }

        public virtual void PrepareItemForOpen(ExecutionContext executionContext, Guid dataSourceInstanceId, string relativePath)
        {
            _service.PrepareItemForOpen(executionContext, dataSourceInstanceId, relativePath);
        }

        public virtual void QueueSyncAndSetLockStatus(ExecutionContext executionContext, ItemId targetItem, bool shouldBeLocked)
        {
            _service.QueueSyncAndSetLockStatus(executionContext, targetItem, shouldBeLocked);
        }

        /// <summary>
        /// allowOpenFileOverride defaults to false here. In C#, an optional value comes from the
        /// type the call is compiled against, so callers that hold the interface get the
        /// interface's default instead.
        /// </summary>
        public virtual CommandResult Rename(ExecutionContext executionContext, ItemId itemToRename, string newName, bool allowOpenFileOverride = false)
        {
            return _service.Rename(executionContext, itemToRename, newName, allowOpenFileOverride);
        }

        /// <summary>
        /// The service type and object are forwarded exactly as the caller supplied them. The inner
        /// service receives that object, not this wrapper, unless the caller passes the wrapper
        /// explicitly.
        /// </summary>
        public virtual DesktopConnectorWebServiceInfo StartWebService(ExecutionContext executionContext, Type iDesktopConnectorServiceType, object iDesktopConnectorService)
        {
            return _service.StartWebService(executionContext, iDesktopConnectorServiceType, iDesktopConnectorService);
        }

        public virtual CommandResult SyncFiles(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            return _service.SyncFiles(executionContext, itemIds);
        }

        /// <summary>
        /// The array of ids to sync is passed on as the same instance, not copied, so the caller
        /// and the inner service share it.
        /// </summary>
        public virtual void SyncOnNextOpen(ExecutionContext executionContext, ItemId[] itemsIdsToSync)
        {
            _service.SyncOnNextOpen(executionContext, itemsIdsToSync);
        }

        public virtual IEnumerable<TranslationResult> TranslateItem(ExecutionContext executionContext, IEnumerable<TranslationItem> items)
        {
            return _service.TranslateItem(executionContext, items);
        }

        public virtual LockResponse UnlockFile(ExecutionContext executionContext, ItemId itemId)
        {
            return _service.UnlockFile(executionContext, itemId);
        }

        public virtual LockResponse UnlockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId)
        {
            return _service.UnlockIfNoActionsPending(executionContext, itemId);
        }

        /// <summary>
        /// The process id is forwarded unchecked, so whether an id of zero or a negative id is
        /// accepted is decided entirely by the inner service.
        /// </summary>
        public virtual bool ValidateExternalProcess(int processID)
        {
            return _service.ValidateExternalProcess(processID);
        }

        public virtual string GetVersion()
        {
            return _service.GetVersion();
        }

        /// <summary>
        /// From here to the end, the members lack the virtual modifier, so a subclass cannot
        /// override them and can only hide them with new. A call made through the interface or
        /// through this base type still reaches these plain forwards.
        /// </summary>
        public IEnumerable<ServerIdToItemResult> GetItemsByServerId(ExecutionContext executionContext, Guid driveId, IEnumerable<ServerId> serverIds)
        {
            return _service.GetItemsByServerId(executionContext, driveId, serverIds);
        }

        public IEnumerable<ForgeIdToItemResult> GetItemsByForgeId(ExecutionContext executionContext, Guid driveId, IEnumerable<ForgeId> forgeIds)
        {
            return _service.GetItemsByForgeId(executionContext, driveId, forgeIds);
        }

        public IEnumerable<Command> GetDropCommands(ExecutionContext executionContext, ClipboardDataObject clipboardData, ItemId container)
        {
            return _service.GetDropCommands(executionContext, clipboardData, container);
        }

        /// <summary>
        /// Like the other non-virtual members, this one passes parentId through and returns the
        /// inner sequence with no inspection.
        /// </summary>
        public IEnumerable<ReferencedItem> GetReferences(ExecutionContext executionContext, ItemId parentId)
        {
            return _service.GetReferences(executionContext, parentId);   
        }

        public CommandResult ExecuteDropCommand(ExecutionContext executionContext, Command command, ClipboardDataObject clipboardData, ItemId container)
        {
            return _service.ExecuteDropCommand(executionContext, command, clipboardData, container);
        }

        /// <summary>
        /// moveFiles is the only difference from ExecuteDropCommand. The two members call separate
        /// inner methods and do not call each other.
        /// </summary>
        public CommandResult ExecuteDropCommandWithMoveEffect(ExecutionContext executionContext, Command command, ClipboardDataObject clipboardData, ItemId container, bool moveFiles)
        {
            return _service.ExecuteDropCommandWithMoveEffect(executionContext, command, clipboardData, container, moveFiles);
        }

        /// <summary>
        /// A driveId of null is forwarded as null, so the meaning of an omitted drive is decided by
        /// the inner service.
        /// </summary>
        public ProjectsResponse GetProjects(ExecutionContext executionContext, Guid? driveId = null)
        {
            return _service.GetProjects(executionContext, driveId);
        }

        public void OpenFusionDesignCommand(ExecutionContext executionContext, ExternalDataObject externalData)
        {
            _service.OpenFusionDesignCommand(executionContext, externalData);
        }
        
        public IEnumerable<Subscription> GetSubscriptions(ExecutionContext executionContext)
        {
            return _service.GetSubscriptions(executionContext);
        }

        /// <summary>
        /// Both id sequences are forwarded without being enumerated, so empty sequences,
        /// overlapping ids or duplicate ids are left for the inner service to handle.
        /// </summary>
        public ModifySubscriptionsResult ModifySubscriptions(ExecutionContext executionContext, IEnumerable<string> projectIdsToSubscribe, IEnumerable<string> subscriptionUniqueIdsToUnsubscribe)
        {
            return _service.ModifySubscriptions(executionContext, projectIdsToSubscribe, subscriptionUniqueIdsToUnsubscribe);
        }

        /// <summary>
        /// This member takes no execution context and returns the inner service's object as is.
        /// </summary>
        public DesktopConnectorInfo GetDesktopConnectorInfo()
        {
            return _service.GetDesktopConnectorInfo();
        }
    }
}
