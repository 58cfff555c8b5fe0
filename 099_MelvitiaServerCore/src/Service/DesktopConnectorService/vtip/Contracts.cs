/*
 * Defines the data shapes the desktop connector service exchanges: the context of a call,
 * clipboard and external data payloads, reference and lock results, subscriptions, projects and
 * hubs, and item lookups. In the DataContract classes only DataMember properties take part in that
 * serialization, so members such as the logger or the clipboard file descriptors are not carried
 * by it. Many types are filled once through internal constructors and then only read. Several
 * types convert provider-side objects, casting provider enumerations to this contract's
 * enumerations by numeric value. Constructors that throw ArgumentNullException mark which fields
 * must be present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using static Melvitia.Server.Core.Utils.Logging;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
#pragma warning disable 1591
    /// <summary>
    /// Per-call context: the constructor creates a fresh ExecutionId and a logger tagged with it,
    /// and internal code sets the remaining identifiers afterwards.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class ExecutionContext
    {
        /// <summary>
        /// The parameterless form uses IntPtr.Zero as the parent window handle.
        /// </summary>
        public ExecutionContext() : this(IntPtr.Zero) { }

        public ExecutionContext(IntPtr parentWindowHandle) { 
            ParentWindowHandle = parentWindowHandle;
            // Placeholder values stand until internal code assigns real ones; the operation index
            // starts at -1 rather than 0.
            ExternalEntryAbbreviation = "P";
            ExternalEntryVersionAbbreviation = "?";
            ExternalEntryOperationIndex = -1;
            // Each instance gets its own id here, before the logger below reads it.
            ExecutionId = Guid.NewGuid();
            // An empty format string gives the default hyphenated GUID form, e.g.
            // 01234567-89ab-cdef-0123-456789abcdef. If the shared static logger is null, Logger
            // stays null. The property string is fixed now, so a later change of ExecutionId
            // through its internal setter is not reflected in log entries.
            Logger = Melvitia.Server.Core.Utils.Logging.Logger?.CreateContextLogger(
                    tags: null, contextProperties: new KeyValuePair<string, string>[]
                    {
                    new KeyValuePair<string, string>(
                        "ExecutionId",
                        ExecutionId.ToString(format: "", provider: CultureInfo.InvariantCulture))
                    });
        }

        #region Window handle

        /// <summary>
        /// This is the only member of ExecutionContext carried by the data contract; the ids and
        /// the logger are not serialized with it.
        /// </summary>
        [DataMember]
        public IntPtr ParentWindowHandle { get; internal set; }
        #endregion

        #region ILogger

        /// <summary>
        /// Read-only after construction, and null when no shared logger existed at that time.
        /// </summary>
        public Autodesk.Common.Logging.ILogger Logger { get; }
        #endregion

        #region Execution ID

        public Guid ExecutionId { get; internal set; }
        #endregion

        #region Task ID

        public Guid TaskId { get; internal set; }
        #endregion

        #region External Application ID

        public int ExternalApplicationId { get; internal set; }
        #endregion

        #region External Application Alternate Process Name

        public int ExternalApplicationAlternateProcessName { get; internal set; }
        #endregion

        #region External Entry Abbreviation

        public string ExternalEntryAbbreviation { get; internal set; }
        #endregion

        #region External Entry Version Abbreviation

        public string ExternalEntryVersionAbbreviation { get; internal set; }
        #endregion

        #region External Entry Operation Index

        public int ExternalEntryOperationIndex { get; internal set; }
        #endregion
    }

    /// <summary>
    /// Serializable key/value pair; no constructor checks for null, so Key and Value may be null.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class KeyValueProperty
    {
        public KeyValueProperty() { }

        public KeyValueProperty(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Copies a provider-side pair; the lock status conversion uses this to carry exception
        /// properties.
        /// </summary>
        public KeyValueProperty(KeyValuePair pair)
        {
            Key = pair.Key;
            Value = pair.Value;
        }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// Clipboard payload: public file paths and private data go over the data contract, while
    /// FileDescriptors has no DataMember attribute and is not carried by it.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class ClipboardDataObject
    {
        public ClipboardDataObject(
            IList<string> publicFilePaths,
            string privateData,
            IEnumerable<ClipboardDataObjectFileDescriptor> fileDescriptors)
        {
            // publicFilePaths and privateData are stored as given, null included; only
            // fileDescriptors is required.
            PublicFilePaths = publicFilePaths;
            PrivateData = privateData;
            FileDescriptors = fileDescriptors
                ?? throw new ArgumentNullException(nameof(fileDescriptors));
        }

        /// <summary>
        /// The two-argument form supplies an empty descriptor array, so neither constructor leaves
        /// FileDescriptors null.
        /// </summary>
        public ClipboardDataObject(
            IList<string> publicFilePaths,
            string privateData) : this(
                publicFilePaths,
                privateData,
                fileDescriptors: Array.Empty<ClipboardDataObjectFileDescriptor>()) { }

        [DataMember]
        public IList<string> PublicFilePaths { get; private set; }

        [DataMember]
        public string PrivateData { get; private set; }

        public IEnumerable<ClipboardDataObjectFileDescriptor> FileDescriptors { get; }
    }

    /// <summary>
    /// Pairs a required destination file name with a source path that may be null; a null
    /// destination name throws.
    /// </summary>
    public class ClipboardDataObjectFileDescriptor
    {
        public ClipboardDataObjectFileDescriptor(string destinationFilename, string sourcePath)
        {
            DestinationFilename = destinationFilename 
                ?? throw new ArgumentNullException(nameof(destinationFilename));

            SourcePath = sourcePath;
        }

        public string DestinationFilename { get; }

        public string SourcePath { get; }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class ExternalDataObject
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Data { get; set; }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class LocalReferenceResult
    {
        internal LocalReferenceResult(string referencePath)
        {
            ReferencePath = referencePath;
        }

        [DataMember]
        public string ReferencePath { get; private set; }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class CloudReferenceResult
    {
        /// <summary>
        /// All four values are stored without checks, so either item id may be null.
        /// </summary>
        internal CloudReferenceResult(string referenceId, bool hasPathChanged, ItemId parentItemId, ItemId childItemId)
        {
            ReferenceId = referenceId;
            HasPathChanged = hasPathChanged;
            ParentItemId = parentItemId;
            ChildItemId = childItemId;
        }

        [DataMember]
        public string ReferenceId { get; private set; }

        [DataMember]
        public bool HasPathChanged { get; private set; }

        [DataMember]
        public ItemId ParentItemId { get; private set; }

        [DataMember]
        public ItemId ChildItemId { get; private set; }
    }

    /// <summary>
    /// Not a DataContract class; its setters are public, so callers can change a response after it
    /// is built.
    /// </summary>
    public class LockResponse
    {
        internal LockResponse(ItemId itemId, LockResult result, string message) 
        {
            ItemId = itemId;
            Result = result;
            Message = message;
        }

        /// <summary>
        /// The provider Result is cast by numeric value, so each LockResult member has to keep the
        /// same underlying value as its provider counterpart.
        /// </summary>
        internal LockResponse(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse response, ItemId itemId)
            : this(itemId, (LockResult)response.Result, response.Message) { }

        public ItemId ItemId { get; set; }

        public LockResult Result { get; set; }

        public string Message { get; set; }
    }

    public class LockStatusResponse
    {
        internal LockStatusResponse(LockStatus[] lockStatuses)
        {
            // A null array throws; an empty array is accepted.
            Status = lockStatuses ?? throw new ArgumentNullException(nameof(lockStatuses));
        }

        public LockStatus[] Status { get; set; }
    }

    public partial class LockStatus
    {
        internal LockStatus(
            ItemId itemId,
            LockState state,
            string lockOwner,
            DateTime lockTime,
            FeatureAvailability canLock,
            FeatureAvailability canUnlock,
            KeyValueProperty[] exceptionProperties)
        {
            ItemId = itemId;
            State = state;
            LockOwner = lockOwner;
            // DateTime.MinValue has zero ticks and Unspecified kind; it is replaced by the same
            // zero-tick instant marked Utc. Any other value is kept as is, whatever its kind.
            LockTime = lockTime == DateTime.MinValue
                ? new DateTime(ticks: 0, kind: DateTimeKind.Utc)
                : lockTime;

            CanLock = canLock;
            CanUnlock = canUnlock;
            // May be null; the provider conversion passes null when the provider has no exception
            // properties.
            ExceptionProperties = exceptionProperties;
        }

        /// <summary>
        /// Copies a provider's lock status; the provider's enumerations have the same members in
        /// the same order as this contract's.
        /// </summary>
        internal LockStatus(ItemId itemId, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus status)
            : this(itemId, (LockState)status.State, status.LockOwner, status.LockTime, (FeatureAvailability)status.CanLock,
                (FeatureAvailability)status.CanUnlock, status.ExceptionProperties?.Select(p => new KeyValueProperty(p)).ToArray()) { }

        /// <summary>
        /// Unwraps the server-side provider status and reuses the conversion above; the argument
        /// order here is status first, unlike the other constructors.
        /// </summary>
        internal LockStatus(Melvitia.Server.Core.Providers.LockStatus status, ItemId itemId)
            : this(itemId, status.ProviderLockStatus) { }

        public ItemId ItemId { get; }

        public LockState State { get; }

        public string LockOwner { get; }

        public DateTime LockTime { get; }

        public FeatureAvailability CanLock { get; }

        public FeatureAvailability CanUnlock { get; }

        public KeyValueProperty[] ExceptionProperties { get; }
    }

    public sealed class ProjectsResponse
    {
        /// <summary>
        /// None of the three arguments is checked, so Projects, Hubs or Result may be null; the
        /// sequences are stored as given and are not enumerated here.
        /// </summary>
        internal ProjectsResponse(IEnumerable<Project> projects, IEnumerable<Hub> hubs, Result result)
        {
            Projects = projects;
            Hubs = hubs;
            Result = result;
        }

        public IEnumerable<Project> Projects { get; }
        public IEnumerable<Hub> Hubs { get; }
        public Result Result { get; }
    }

    public sealed class Subscription
    {
        internal Subscription(string driveType, string id, string name, string path, SubscriptionState state, string projectId, bool hasSyncCompletedThisSession)
        {
            // Drive type, id, name and path are required; projectId may be null.
            DriveType = driveType ?? throw new ArgumentNullException(nameof(driveType));
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Path = path ?? throw new ArgumentNullException(nameof(path));
            State = state;
            ProjectId = projectId;
            HasSyncCompletedThisSession = hasSyncCompletedThisSession;
        }

        public string DriveType { get; }
        public string Id { get; }
        public string Name { get; }
        public string Path { get; }
        public SubscriptionState State { get; }
        public string ProjectId { get; }
        public bool HasSyncCompletedThisSession { get; }
    }

    public sealed class ModifySubscriptionsResult
    {
        internal ModifySubscriptionsResult(IEnumerable<Subscription> subscriptions, IReadOnlyDictionary<ProjectId, SubscribeResult> subscribeResultsByProjectId, IReadOnlyDictionary<SubscriptionUniqueId, UnsubscribeResult> unsubscribeResultsBySubscriptionId)
        {
            // The subscriptions sequence is stored as given and is not enumerated here.
            Subscriptions = subscriptions ?? throw new ArgumentNullException(nameof(subscriptions));
            // Each wrapper key is flattened to its string Value. A null dictionary makes the ?.
            // yield null and the ?? throw. Two wrapper keys with the same Value make ToDictionary
            // throw ArgumentException. The copy is taken now, so later changes to the source
            // dictionaries do not show.
            SubscribeResultsByProjectId = subscribeResultsByProjectId?.ToDictionary(
                kvp => kvp.Key.Value,
                kvp => kvp.Value) ?? throw new ArgumentNullException(nameof(subscribeResultsByProjectId));

            UnsubscribeResultsBySubscriptionId = unsubscribeResultsBySubscriptionId?.ToDictionary(
                kvp => kvp.Key.Value,
                kvp => kvp.Value) ?? throw new ArgumentNullException(nameof(unsubscribeResultsBySubscriptionId));
        }

        public IEnumerable<Subscription> Subscriptions { get; }
        public IReadOnlyDictionary<string, SubscribeResult> SubscribeResultsByProjectId { get; }
        public IReadOnlyDictionary<string, UnsubscribeResult> UnsubscribeResultsBySubscriptionId { get; }
    }

    public sealed class Project
    {
        internal Project(
            string name,
            string commonWorkspaceId,
            string url,
            string hubCommonWorkspaceId,
            string drive,
            string creationDate,
            SubscriptionState subscriptionState,
            ItemId itemId,
            string sourceId)
        {
            // Six strings are required; itemId and sourceId may be null, and creationDate is kept
            // as text without parsing.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            CommonWorkspaceId = commonWorkspaceId ?? throw new ArgumentNullException(nameof(commonWorkspaceId));
            Url = url ?? throw new ArgumentNullException(nameof(url));
            HubCommonWorkspaceId = hubCommonWorkspaceId ?? throw new ArgumentNullException(nameof(hubCommonWorkspaceId));
            Drive = drive ?? throw new ArgumentNullException(nameof(drive));
            CreationDate = creationDate ?? throw new ArgumentNullException(nameof(creationDate));
            State = subscriptionState;
            ItemId = itemId;
            SourceId = sourceId;
        }

        public string Name { get; }

        public string CommonWorkspaceId { get; }

        public string Url { get; }

        public string HubCommonWorkspaceId { get; }

        public string Drive { get; }

        public string CreationDate { get; }

        public SubscriptionState State { get; }

        public ItemId ItemId { get; }

        public string SourceId { get; }
    }

    public sealed class Hub
    {
        internal Hub(string name, string commonWorkspaceId, ItemId itemId, string sourceId)
        {
            // Name and workspace id are required; itemId and sourceId may be null.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            CommonWorkspaceId = commonWorkspaceId ?? throw new ArgumentNullException(nameof(commonWorkspaceId));
            ItemId = itemId;
            SourceId = sourceId;
        }

        public string Name { get; }

        public string CommonWorkspaceId { get; }

        public ItemId ItemId { get; }

        public string SourceId { get; }
    }

    /// <summary>
    /// Internal setters let the service fill the properties after construction; all three are
    /// carried by the data contract.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class ItemIdWithPermanentId
    {
        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class ItemWithPermanentId
    {
        [DataMember]
        public Result ItemResult { get; internal set; }

        [DataMember]
        public Item Item { get; internal set; }

        [DataMember]
        public string PermanentId { get; internal set; }
    }

    /// <summary>
    /// result and workspacePath go through Check.IsNotNull, while item is not checked and may be
    /// null.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class ItemWithWorkspace
    {
        public ItemWithWorkspace(
            Result result,
            string workspacePath,
            Item item)
        {
            Check.IsNotNull(result, nameof(result));
            Check.IsNotNull(workspacePath, nameof(workspacePath));

            ItemResult = result;
            WorkspacePath = workspacePath;
            Item = item;
        }

        [DataMember]
        public Result ItemResult { get; private set; }

        [DataMember]
        public Item Item { get; private set; }

        [DataMember]
        public string WorkspacePath { get; private set; }
    }

    /// <summary>
    /// Plain holder outside the data contract; the arguments are stored without checks.
    /// </summary>
    public sealed class ServerIdToItemResult
    {
        public ServerIdToItemResult(Result result, ServerId id, Item item)
        {
            ItemResult = result;
            Id = id;
            Item = item;
        }

        public Result ItemResult { get; }

        public ServerId Id { get; }

        public Item Item { get; }
    }

    /// <summary>
    /// Same shape as ServerIdToItemResult, keyed by a ForgeId instead, also without argument
    /// checks.
    /// </summary>
    public sealed class ForgeIdToItemResult
    {
        public ForgeIdToItemResult(Result result, ForgeId id, Item item)
        {
            ItemResult = result;
            Id = id;
            Item = item;
        }

        public Result ItemResult { get; }

        public ForgeId Id { get; }

        public Item Item { get; }
    }

    /// <summary>
    /// Every member has a public setter and is a DataMember; CustomParameters may be left null.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1")]
    public class TranslationItem
    {
        [DataMember]
        public ItemId ItemId { get; set; }

        [DataMember]
        public string TranslationType { get; set; }

        [DataMember]
        public string OutputPath { get; set; }

        [DataMember]
        public IEnumerable<KeyValueProperty> CustomParameters { get; set; }
    }
#pragma warning restore 1591
}
