/*
 * Declares the WCF contract for the desktop connector endpoint. Each operation is bound both as a
 * named OperationContract and, except Exit, as an HTTP route through WebGet or WebInvoke. Every
 * POST operation takes an ExecutionContext first and exchanges JSON in the wrapped body style, so
 * a request is a JSON object keyed by parameter names and a reply is an object keyed by the
 * operation name plus "Result". Every operation declares the same two typed faults, ProviderFault
 * and MelvitiaFault. ChildOptions and DropEffect are aliased from the vtip namespace rather than
 * this version's DataContracts, so changes to those types also change this contract.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7;

using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts;
using ChildOptions = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ChildOptions;
using DropEffect = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect;

/// <summary>
/// The Namespace string becomes part of the contract's SOAP message and action names, so editing it
/// breaks existing clients even when no operation changes.
/// </summary>
[ServiceContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v7")]
internal interface IDesktopConnectorService
{
    /// <summary>
    /// Discover is a GET with no parameters and a void result, so a successful call returns an
    /// empty body; across the interface the OperationIndex values never repeat, and 1, 4, 15, 16
    /// and 41 are not used.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "Discover"), OperationIndex(0)]
    [WebGet(UriTemplate = "Discover")]
    void Discover();

    /// <summary>
    /// Exit carries no WebGet or WebInvoke attribute, so this contract sets no HTTP verb, route or
    /// message format for it.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "Exit"), OperationIndex(2)]
    void Exit();

    /// <summary>
    /// With the wrapped style the body is an object such as {"executionContext": {...}}, and the
    /// sequence comes back under a "GetDataSourcesResult" key as a JSON array.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetDataSources"), OperationIndex(3)]
    [WebInvoke(Method = "POST", UriTemplate = "GetDataSources",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<DataSourceInstance> GetDataSources(ExecutionContext executionContext);

    /// <summary>
    /// The JSON keys are exactly executionContext, parentContainerId and childOptions; childOptions
    /// uses the vtip ChildOptions type brought in by the alias above.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetChildren"), OperationIndex(5)]
    [WebInvoke(Method = "POST", UriTemplate = "GetChildren",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<Item> GetChildren(ExecutionContext executionContext, ItemId parentContainerId, ChildOptions childOptions);

    /// <summary>
    /// This parameter is named context, unlike executionContext in the next operation; because
    /// wrapped bodies are keyed by parameter name, renaming it changes the JSON key clients must
    /// send.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetAvailablePropertyDefinitions"), OperationIndex(6)]
    [WebInvoke(Method = "POST", UriTemplate = "GetAvailablePropertyDefinitions",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(ExecutionContext context, System.Guid dataSourceInstanceId);

    /// <summary>
    /// The Guid travels as a JSON string; the signature matches GetAvailablePropertyDefinitions
    /// except for the name of the first parameter.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetDefaultActivePropertyDefinitions"), OperationIndex(7)]
    [WebInvoke(Method = "POST", UriTemplate = "GetDefaultActivePropertyDefinitions",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(ExecutionContext executionContext, System.Guid dataSourceInstanceId);

    /// <summary>
    /// Both ids arrays arrive as JSON arrays under itemIds and propertyDefinitionIds, and the reply
    /// is a single PropertyValues object rather than a sequence.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetProperties"), OperationIndex(8)]
    [WebInvoke(Method = "POST", UriTemplate = "GetProperties",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    PropertyValues GetProperties(ExecutionContext executionContext, ItemId[] itemIds, string[] propertyDefinitionIds,
        PropertySettings settings);

    /// <summary>
    /// No UriTemplate is set, so WCF derives the route from the operation itself; the declared
    /// Item[] and the IEnumerable results elsewhere both serialize as JSON arrays.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetItemsByPaths"), OperationIndex(9)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    Item[] GetItemsByPaths(ExecutionContext executionContext, System.Guid dataSourceInstanceId, IEnumerable<string> paths);

    /// <summary>
    /// Takes permanent ids as plain strings and returns ItemWithPermanentId entries;
    /// GetPermanentIds below goes from ItemId values to ItemIdWithPermanentId.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetItemsByPermanentIds"), OperationIndex(10)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(ExecutionContext executionContext,
        IEnumerable<string> permanentIds);

    /// <summary>
    /// The input key is itemIds, a JSON array of ItemId objects, and the result is a sequence of
    /// ItemIdWithPermanentId values.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetPermanentIds"), OperationIndex(11)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<ItemIdWithPermanentId> GetPermanentIds(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

    /// <summary>
    /// Although it holds several paths, the parameter is one string array sent under the single key
    /// fullPathToWorkspaceItem, so that exact spelling is what clients must post.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetItemsByWorkspacePaths"), OperationIndex(12)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(ExecutionContext executionContext,
        string[] fullPathToWorkspaceItem);

    /// <summary>
    /// Returns nothing, so only a fault tells the caller the request failed; the JSON key is
    /// itemsIdsToSync exactly as spelled here.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "SyncOnNextOpen"), OperationIndex(13)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    void SyncOnNextOpen(ExecutionContext executionContext, ItemId[] itemsIdsToSync);

    /// <summary>
    /// Unlike SyncOnNextOpen, this takes a sequence of ItemId values and returns a CommandResult
    /// object under "SyncFilesResult".
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "SyncFiles"), OperationIndex(14)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    CommandResult SyncFiles(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

    /// <summary>
    /// GetCommands and GetRootNodeCommands have identical parameter and return types, so only the
    /// operation name and its route tell them apart on the wire.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetCommands"), OperationIndex(17)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext commandContext);

    /// <summary>
    /// Shares the ExecutionContext and CommandContext keys with GetCommands, so the same request
    /// body can be posted to either route.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetRootNodeCommands"), OperationIndex(18)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<Command> GetRootNodeCommands(ExecutionContext executionContext, CommandContext commandContext);

    /// <summary>
    /// A Command returned by GetCommands or GetRootNodeCommands can be posted back here under the
    /// key command, alongside executionContext and commandContext.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "ExecuteCommand"), OperationIndex(19)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    CommandResult ExecuteCommand(ExecutionContext executionContext, Command command, CommandContext commandContext);

    /// <summary>
    /// Uses the vtip DropEffect alias for both the allowedDropEffect argument and the returned
    /// value; its last JSON key is itemId.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "CanDropFilesOnContainer"), OperationIndex(20)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    DropEffect CanDropFilesOnContainer(ExecutionContext executionContext, DropEffect allowedDropEffect,
        ClipboardDataObject clipboardData, ItemId itemId);

    /// <summary>
    /// Takes the same four parameter types as CanDropFilesOnContainer, but the last key is
    /// container rather than itemId, so a body built for one route does not fully bind on the
    /// other.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "DropFilesOnContainer"), OperationIndex(21)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    CommandResult DropFilesOnContainer(ExecutionContext executionContext, DropEffect allowedDropEffect,
        ClipboardDataObject clipboardData, ItemId container);

    /// <summary>
    /// A void result means a successful call returns no data; the ExternalDataObject arrives under
    /// the key dataObject.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "OpenItemFromData"), OperationIndex(22)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    void OpenItemFromData(ExecutionContext executionContext, ExternalDataObject dataObject);

    /// <summary>
    /// processId is an int sent as a JSON number, and closedFilePath as a string, alongside the
    /// usual executionContext key.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "FileClosedWithinRunningProcess"), OperationIndex(23)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    void FileClosedWithinRunningProcess(ExecutionContext executionContext, int processId, string closedFilePath);

    /// <summary>
    /// The context key here is ctx, not executionContext, because wrapped bodies use the declared
    /// parameter names.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "TranslateItem"), OperationIndex(24)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<TranslationResult> TranslateItem(ExecutionContext ctx, IEnumerable<TranslationItem> items);

    /// <summary>
    /// LockFile and UnlockFile share a signature and both return a LockResponse, each taking a
    /// single ItemId under the key itemId.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "LockFile"), OperationIndex(25)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    LockResponse LockFile(ExecutionContext executionContext, ItemId itemId);

    /// <summary>
    /// Same shape as LockFile; only the operation name and route differ.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "UnlockFile"), OperationIndex(26)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    LockResponse UnlockFile(ExecutionContext executionContext, ItemId itemId);

    /// <summary>
    /// Unlike the single-item lock calls, this takes a sequence of ItemId values and returns one
    /// LockStatusResponse for the whole batch.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetLockStatus"), OperationIndex(27)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

    /// <summary>
    /// Takes a parent ItemId and a path string and returns a single Item under
    /// "GetOrCreateFolderResult".
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetOrCreateFolder"), OperationIndex(28)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    Item GetOrCreateFolder(ExecutionContext executionContext, ItemId parentFolder, string path);

    /// <summary>
    /// The explicit UriTemplate repeats the operation name, so the route matches the one WCF would
    /// derive without it.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "DeleteItems"), OperationIndex(29)]
    [WebInvoke(Method = "POST", UriTemplate = "DeleteItems",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    CommandResult DeleteItems(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

    /// <summary>
    /// The attribute settings fit on one line here but match the other POST operations: wrapped
    /// body, JSON both ways, no UriTemplate.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "QueueSyncAndSetLockStatus"), OperationIndex(30)]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
    void QueueSyncAndSetLockStatus(ExecutionContext executionContext, ItemId targetItem, bool shouldBeLocked);

    /// <summary>
    /// Same parameter and result shape as SyncFiles and DeleteItems: a sequence of ItemId values
    /// in, one CommandResult out.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "Download"), OperationIndex(31)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    CommandResult Download(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

    /// <summary>
    /// Same signature as LockFile, returning a LockResponse, but bound to its own operation name
    /// and route.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "LockIfNoActionsPending"), OperationIndex(32)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    LockResponse LockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId);

    /// <summary>
    /// Mirrors LockIfNoActionsPending with the same single itemId key and LockResponse result.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "UnlockIfNoActionsPending"), OperationIndex(33)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    LockResponse UnlockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId);

    /// <summary>
    /// A POST whose only body key is executionContext; the info object comes back under
    /// "GetWebServiceInfoResult".
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetWebServiceInfo"), OperationIndex(34)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    DesktopConnectorWebServiceInfo GetWebServiceInfo(ExecutionContext executionContext);

    /// <summary>
    /// Returns a plain string, wrapped under "GetInventorProjectFileForFilesInThisFolderResult" in
    /// the JSON reply.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetInventorProjectFileForFilesInThisFolder"), OperationIndex(35)]
    [WebInvoke(Method = "POST", UriTemplate = "GetInventorProjectFileForFilesInThisFolder",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    string GetInventorProjectFileForFilesInThisFolder(ExecutionContext executionContext, ItemId itemId);

    /// <summary>
    /// A byte[] result is written by the JSON serializer as an array of numbers; size is an int
    /// sent alongside itemId.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetThumbnail"), OperationIndex(36)]
    [WebInvoke(Method = "POST", UriTemplate = "GetThumbnail",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    byte[] GetThumbnail(ExecutionContext executionContext, ItemId itemId, int size);

    /// <summary>
    /// Takes a sequence of ItemId values and returns one ItemLocalState per result element as a
    /// JSON array.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetLocalState"), OperationIndex(37)]
    [WebInvoke(Method = "POST", UriTemplate = "GetLocalState",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<ItemLocalState> GetLocalState(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

    /// <summary>
    /// A parameterless GET that sets no ResponseFormat, so its reply uses the endpoint's default
    /// format rather than the JSON that the POST operations name explicitly.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetVersion"), OperationIndex(38)]
    [WebGet(UriTemplate = "GetVersion")]
    string GetVersion();

    /// <summary>
    /// The route is GetItemsById while the operation name is GetItemsByServerId, so HTTP clients
    /// post to the former and SOAP clients use the latter.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetItemsByServerId"), OperationIndex(39)]
    [WebInvoke(Method = "POST", UriTemplate = "GetItemsById",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<ServerIdToItemResult> GetItemsByServerId(ExecutionContext executionContext, System.Guid driveId,
        IEnumerable<ServerId> ids);

    /// <summary>
    /// Mirrors GetItemsByServerId: a driveId Guid plus a sequence of ids, returning result objects,
    /// here with ForgeId inputs.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetItemsByForgeId"), OperationIndex(40)]
    [WebInvoke(Method = "POST", UriTemplate = "GetItemsByForgeId",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<ForgeIdToItemResult> GetItemsByForgeId(ExecutionContext executionContext, System.Guid driveId,
        IEnumerable<ForgeId> forgeIds);

    /// <summary>
    /// Returns the Command list that ExecuteDropCommand and ExecuteDropCommandWithMoveEffect
    /// accept, keyed by clipboardData and container.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetDropCommands"), OperationIndex(42)]
    [WebInvoke(Method = "POST", UriTemplate = "GetDropCommands",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<Command> GetDropCommands(ExecutionContext executionContext, ClipboardDataObject clipboardData,
        ItemId container);

    /// <summary>
    /// Takes one ItemId under the key parentId and returns a sequence of ReferencedItem values.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetReferences"), OperationIndex(43)]
    [WebInvoke(Method = "POST", UriTemplate = "GetReferences",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<ReferencedItem> GetReferences(ExecutionContext executionContext, ItemId parentId);

    /// <summary>
    /// The first parameter is named context here, so this route expects a context key, not
    /// executionContext.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "ExecuteDropCommand"), OperationIndex(44)]
    [WebInvoke(Method = "POST", UriTemplate = "ExecuteDropCommand",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    CommandResult ExecuteDropCommand(ExecutionContext context, Command command, ClipboardDataObject clipboardData,
        ItemId container);

    /// <summary>
    /// Its OperationIndex is 49 although it is declared between 44 and 45; it adds a moveFiles
    /// boolean to the ExecuteDropCommand parameters.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "ExecuteDropCommandWithMoveEffect"), OperationIndex(49)]
    [WebInvoke(Method = "POST", UriTemplate = "ExecuteDropCommandWithMoveEffect",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    CommandResult ExecuteDropCommandWithMoveEffect(ExecutionContext context, Command command,
        ClipboardDataObject clipboardData, ItemId container, bool moveFiles);

    /// <summary>
    /// The = null default is a C# feature used only by direct callers of the interface; it does not
    /// become part of the contract that WCF publishes.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetProjects"), OperationIndex(45)]
    [WebInvoke(Method = "POST", UriTemplate = "GetProjects",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    ProjectsResponse GetProjects(ExecutionContext executionContext, System.Guid? driveId = null);

    /// <summary>
    /// No UriTemplate is set, so the route comes from the operation; the only body key is
    /// executionContext.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetSubscriptions"), OperationIndex(46)]
    [WebInvoke(Method = "POST",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    IEnumerable<Subscription> GetSubscriptions(ExecutionContext executionContext);

    /// <summary>
    /// Both lists are sequences of strings under projectIdsToSubscribe and
    /// subscriptionUniqueIdsToUnsubscribe, and one ModifySubscriptionsResult covers the whole
    /// request.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "ModifySubscriptions"), OperationIndex(47)]
    [WebInvoke(Method = "POST", UriTemplate = "ModifySubscriptions",
        BodyStyle = WebMessageBodyStyle.Wrapped,
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json)]
    ModifySubscriptionsResult ModifySubscriptions(ExecutionContext executionContext,
        IEnumerable<string> projectIdsToSubscribe, IEnumerable<string> subscriptionUniqueIdsToUnsubscribe);

    /// <summary>
    /// Like GetVersion, a parameterless GET with no ResponseFormat, so its reply format is the
    /// endpoint default.
    /// </summary>
    [FaultContract(typeof(ProviderFault))]
    [FaultContract(typeof(MelvitiaFault))]
    [OperationContract(Name = "GetDesktopConnectorInfo"), OperationIndex(48)]
    [WebGet(UriTemplate = "GetDesktopConnectorInfo")]
    DesktopConnectorInfo GetDesktopConnectorInfo();
}
