/*
 * Defines the serializable contracts of the v7 desktop connector service and converts them to and
 * from the matching vtip types. Most types are built only from a vtip instance, copying it field
 * by field and wrapping nested vtip values (item ids, projects, hubs, lock statuses, items,
 * key/value pairs) in their v7 counterparts. A few types also convert back through ToTip or toTip,
 * so values sent by a client can be handed on to the vtip layer. Optional nested references such
 * as ItemId and Item are wrapped only when the source value is non-null, so a missing value stays
 * null on the v7 side. Every contract in the file uses the same data contract namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using Autodesk.Extensions;

using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using SubscribeResult = Melvitia.Core.SubscriptionManager.SubscribeResult;
using UnsubscribeResult = Melvitia.Core.SubscriptionManager.UnsubscribeResult;

namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    /// <summary>
    /// String key/value pair that round-trips with the vtip KeyValueProperty: the internal
    /// constructor reads one in, ToTip writes a new one out, and the public parameterless
    /// constructor lets serializers and object initializers create instances.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class KeyValueProperty
    {
        /// <summary>
        /// Returns a new vtip object on each call, so changing the result does not affect this
        /// instance's properties.
        /// </summary>
        public Core.Service.DesktopConnectorService.vtip.KeyValueProperty ToTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.KeyValueProperty
            {
                Key = Key,
                Value = Value
            };
        }

        public KeyValueProperty()
        {
        }

        internal KeyValueProperty(Core.Service.DesktopConnectorService.vtip.KeyValueProperty prop)
        {
            // Checks prop through IsNotNull before any of its members are read.
            prop.IsNotNull("prop");
            Key = prop.Key;
            Value = prop.Value;
        }

        [DataMemberAttribute]
        public string Key
        {
            get;
            set;
        }

        [DataMemberAttribute]
        public string Value
        {
            get;
            set;
        }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public sealed class ItemLocalState
    {
        public ItemLocalState(ItemId itemId, LocalState localState)
        {
            this.ItemId = itemId;
            this.LocalState = localState;
        }

        /// <summary>
        /// Wraps the vtip item id in a new v7 ItemId, while LocalState is assigned without any
        /// conversion.
        /// </summary>
        public ItemLocalState(Core.Service.DesktopConnectorService.vtip.ItemLocalState tipItemLocalState)
        {
            this.ItemId = new ItemId(tipItemLocalState.ItemId);
            this.LocalState = tipItemLocalState.LocalState;
        }

        [DataMemberAttribute]
        public ItemId ItemId { get; set; }
        [DataMemberAttribute]
        public LocalState LocalState { get; set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class LockResponse
    {
        /// <summary>
        /// The only constructor is internal, so code outside the assembly cannot create lock
        /// responses and receives them only from the service. Result and Message are passed through
        /// unchanged.
        /// </summary>
        internal LockResponse(Core.Service.DesktopConnectorService.vtip.LockResponse response)
        {
            this.ItemId = new ItemId(response.ItemId);
            this.Result = response.Result;
            this.Message = response.Message;
        }

        [DataMemberAttribute]
        public ItemId ItemId { get; set; }

        [DataMemberAttribute]
        public LockResult Result { get; set; }

        [DataMemberAttribute]
        public string Message { get; set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public struct LockStatusResponse
    {
        /// <summary>
        /// Converts each vtip status into a v7 LockStatus and keeps the source order, so an empty
        /// source gives an empty array. Because this is a struct, a default instance has a null
        /// Status rather than an empty array.
        /// </summary>
        internal LockStatusResponse(Core.Service.DesktopConnectorService.vtip.LockStatusResponse response)
        {
            this.Status = response.Status.Select(x => new LockStatus(x)).ToArray();
        }

        [DataMemberAttribute]
        public LockStatus[] Status { get; set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public struct LockStatus
    {
        internal LockStatus(Core.Service.DesktopConnectorService.vtip.LockStatus status)
        {
            this.ItemId = new ItemId(status.ItemId);
            this.State = status.State;
            this.LockOwner = status.LockOwner;
            this.LockTime = status.LockTime;
            this.CanLock = status.CanLock;
            this.CanUnlock = status.CanUnlock;
            // The null-conditional keeps ExceptionProperties null when the source has none, so a
            // missing list and an empty list stay distinct when serialized.
            this.ExceptionProperties = status.ExceptionProperties?.Select(x => new KeyValueProperty(x)).ToArray();
        }

        [DataMemberAttribute]
        public ItemId ItemId { get; set; }

        [DataMemberAttribute]
        public LockState State { get; set; }

        [DataMemberAttribute]
        public string LockOwner { get; set; }

        [DataMemberAttribute]
        public DateTime LockTime { get; set; }

        [DataMemberAttribute]
        public FeatureAvailability CanLock { get; set; }

        [DataMemberAttribute]
        public FeatureAvailability CanUnlock { get; set; }

        [DataMemberAttribute]
        public KeyValueProperty[] ExceptionProperties { get; set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public sealed class ModifySubscriptionsResult
    {
        /// <summary>
        /// These properties are init-only, so after construction they are set only through an
        /// object initializer. The constructor fills each one from a copy of the source collection.
        /// </summary>
        [DataMemberAttribute]
        public Subscription[] Subscriptions { get; init; }
        [DataMemberAttribute]
        public Dictionary<string, SubscribeResult> SubscribeResultsByProjectId { get; init; }
        [DataMemberAttribute]
        public Dictionary<string, UnsubscribeResult> UnsubscribeResultsBySubscriptionId { get; init; }

        internal ModifySubscriptionsResult(Core.Service.DesktopConnectorService.vtip.ModifySubscriptionsResult source)
        {
            source.IsNotNull(nameof(source));

            Subscriptions = source.Subscriptions.Select(s => new Subscription(s)).ToArray();
            // ToDictionary builds a new dictionary instead of sharing the source's instance.
            // StringComparer.InvariantCulture is case-sensitive, so "abc" and "ABC" stay separate
            // keys. ToDictionary throws if two source keys compare equal under this comparer.
            SubscribeResultsByProjectId = source.SubscribeResultsByProjectId.ToDictionary(kvp => kvp.Key, kvp => kvp.Value, StringComparer.InvariantCulture);
            UnsubscribeResultsBySubscriptionId = source.UnsubscribeResultsBySubscriptionId.ToDictionary(kvp => kvp.Key, kvp => kvp.Value, StringComparer.InvariantCulture);
        }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class Project
    {
        internal Project(Core.Service.DesktopConnectorService.vtip.Project response)
        {
            this.Name = response.Name;
            this.CommonWorkspaceId = response.CommonWorkspaceId;
            this.State = response.State;
            this.HubCommonWorkspaceId = response.HubCommonWorkspaceId;
            this.Drive = response.Drive;
            this.CreationDate = response.CreationDate;
            this.Url = response.Url;
            // ItemId is optional here: a null vtip ItemId stays null instead of being wrapped.
            this.ItemId = response.ItemId != null ? new ItemId(response.ItemId) : null;
            this.SourceId = response.SourceId;
        }

        /// <summary>
        /// These setters are internal, so clients can read the values but cannot change them.
        /// </summary>
        [DataMemberAttribute]
        public string Name { get; internal set; }
        [DataMemberAttribute]
        public string CommonWorkspaceId { get; internal set; }
        [DataMemberAttribute]
        public SubscriptionState State { get; internal set; }
        [DataMemberAttribute]
        public string HubCommonWorkspaceId { get; internal set; }
        [DataMemberAttribute]
        public string Drive { get; internal set; }
        [DataMemberAttribute]
        public string CreationDate { get; internal set; }
        [DataMemberAttribute]
        public string Url { get; internal set; }
        [DataMemberAttribute]
        public ItemId ItemId { get; internal set; }
        [DataMemberAttribute]
        public string SourceId { get; internal set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ProjectsResponse
    {
        /// <summary>
        /// AddRange enumerates the projects and hubs right away, so the response holds converted v7
        /// objects rather than a deferred query over the vtip response. Each list is then wrapped
        /// and exposed only as IEnumerable.
        /// </summary>
        internal ProjectsResponse(Core.Service.DesktopConnectorService.vtip.ProjectsResponse response)
        {
            List<Project> projects = new List<Project>();
            projects.AddRange(response.Projects.Select(x => new Project(x)));
            this.Projects = new ReadOnlyEnumerable<Project>(projects);
            List<Hub> hubs = new List<Hub>();
            hubs.AddRange(response.Hubs.Select(x => new Hub(x)));
            this.Hubs = new ReadOnlyEnumerable<Hub>(hubs);
            this.Result = response.Result;
        }

        [DataMemberAttribute]
        public IEnumerable<Project> Projects { get; internal set; }

        [DataMemberAttribute]
        public IEnumerable<Hub> Hubs { get; internal set; }

        [DataMemberAttribute]
        public Result Result { get; internal set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class PropertyDefinition
    {
        /// <summary>
        /// DisplayDataType starts as DataType.None when no display type is given. The six-argument
        /// overload chains here and then replaces that value.
        /// </summary>
        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, bool isVisible)
        {
            this.Id = id;
            this.DisplayName = displayName;
            this.ValueDataType = valueDataType;
            this.DisplayDataType = DataType.None;
            this.FormatString = formatString;
            this.IsVisible = isVisible;
        }

        public PropertyDefinition(string id, string displayName, string formatString, DataType valueDataType, DataType displayDataType, bool isVisible)
            : this(id, displayName, formatString, valueDataType, isVisible)
        {
            this.DisplayDataType = displayDataType;
        }

        /// <summary>
        /// Passes both the value type and the display type, so a vtip definition keeps its display
        /// type instead of falling back to None.
        /// </summary>
        public PropertyDefinition(Core.Service.DesktopConnectorService.vtip.PropertyDefinition source)
            : this(source.Id, source.DisplayName, source.FormatString, source.ValueDataType, source.DisplayDataType, source.IsVisible)
        {
        }

        [DataMemberAttribute]
        public string Id { get; private set; }

        [DataMemberAttribute]
        public string DisplayName { get; private set; }

        [DataMemberAttribute]
        public DataType ValueDataType { get; private set; }

        [DataMemberAttribute]
        public DataType DisplayDataType { get; private set; }

        [DataMemberAttribute]
        public string FormatString { get; private set; }

        [DataMemberAttribute]
        public bool IsVisible { get; private set; }

        /// <summary>
        /// A definition's identity is its Id alone, compared ordinally and ignoring case. For
        /// example, "Size" and "SIZE" are equal even when their display names, types or visibility
        /// differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            PropertyDefinition propDef = obj as PropertyDefinition;
            if (propDef == null)
            {
                return false;
            }

            return string.Equals(Id, propDef.Id, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Hashes with the same ordinal, case-insensitive comparer that Equals uses, so equal
            // definitions get equal hash codes. A null Id hashes to 0, which matches Equals
            // treating two null Ids as equal.
            return Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
        }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class PropertySettings
    {
        public PropertySettings(int thumbnailSize)
        {
            ThumbnailSize = thumbnailSize;
        }

        /// <summary>
        /// Copies the thumbnail size into a new vtip settings object.
        /// </summary>
        public Core.Service.DesktopConnectorService.vtip.PropertySettings ToTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.PropertySettings
            {
                ThumbnailSize = this.ThumbnailSize
            };
        }

        [DataMemberAttribute]
        public int ThumbnailSize { get; private set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class PropertyValues
    {
        public PropertyValues()
        {
            this.Values = new List<PropertyValue>();
        }

        public PropertyValues(Core.Service.DesktopConnectorService.vtip.PropertyValues source)
        {
            // A null source, or a source whose Values is null, gives an empty list, so Values is
            // non-null after either constructor runs.
            Values = source?.Values?.Select(v => new PropertyValue(v)).ToList() ?? new List<PropertyValue>();
        }

        /// <summary>
        /// Appends a new value without looking for an existing entry with the same data source,
        /// path or definition id.
        /// </summary>
        internal void AddValue(Guid dataSourceId, string relativePath, string propDefId, object value, object displayValueOverride)
        {
            this.Values.Add(new PropertyValue(dataSourceId, relativePath, propDefId, value, displayValueOverride));
        }

        /// <summary>
        /// Appends a copy of every value from valuesToMerge and keeps duplicates, so merging 2
        /// values into a set of 3 leaves 5. Each value's DisplayValue is passed as the override, so
        /// a null display value stays null. A null argument leaves this set unchanged.
        /// </summary>
        internal void Merge(PropertyValues valuesToMerge)
        {
            if (valuesToMerge == null)
            {
                return;
            }
            foreach (var value in valuesToMerge.Values)
            {
                AddValue(value.DataSourceId, value.RelativePath, value.PropertyDefinitionId, value.Value, value.DisplayValue);
            }
        }

        [DataMemberAttribute]
        public IList<PropertyValue> Values { get; private set; }
    }

    /// <summary>
    /// KnownType lets the data contract serializer handle ImageInfo instances held in the
    /// object-typed Value and DisplayValue members.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    [KnownType(typeof(ImageInfo))]
    internal class PropertyValue
    {
        /// <summary>
        /// DisplayValue starts as null. The five-argument overload chains here and then sets it to
        /// the override.
        /// </summary>
        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value)
        {
            this.DataSourceId = dataSourceId;
            this.RelativePath = relativePath;
            this.PropertyDefinitionId = propertyDefinitionId;
            this.Value = value;
            this.DisplayValue = null;
        }

        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value, object displayValueOverride)
            : this(dataSourceId, relativePath, propertyDefinitionId, value)
        {
            this.DisplayValue = displayValueOverride;
        }

        public PropertyValue(Core.Service.DesktopConnectorService.vtip.PropertyValue source)
            : this(source.DataSourceId, source.RelativePath, source.PropertyDefinitionId, source.Value, source.DisplayValue)
        {
        }

        private string StrDisplayValue => DisplayValue?.ToString();
        private string StrValue => Value?.ToString();

        /// <summary>
        /// Uses the display value's text first, then the raw value's text, then object.ToString.
        /// For example, Value 1024 with DisplayValue "1 KB" gives "1 KB", and with DisplayValue
        /// null it gives "1024".
        /// </summary>
        public override string ToString() => StrDisplayValue ?? StrValue ?? base.ToString();

        [DataMemberAttribute]
        public Guid DataSourceId { get; private set; }

        [DataMemberAttribute]
        public string RelativePath { get; private set; }

        [DataMemberAttribute]
        public string PropertyDefinitionId { get; private set; }

        [DataMemberAttribute]
        public object Value { get; private set; }

        [DataMemberAttribute]
        public object DisplayValue { get; private set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ReferencedItem
    {
        /// <summary>
        /// Item is wrapped only when present. ItemResult, ReferenceId and NeedsFixing are copied
        /// unchanged, so a failed lookup can carry its result with a null Item.
        /// </summary>
        internal ReferencedItem(Core.Service.DesktopConnectorService.vtip.ReferencedItem source)
        {
            this.ItemResult = source.ItemResult;
            this.Item = source.Item != null ? new Item(source.Item) : null;
            this.ReferenceId = source.ReferenceId;
            this.NeedsFixing = source.NeedsFixing;
        }

        [DataMemberAttribute]
        public Result ItemResult { get; internal set; }
        [DataMemberAttribute]
        public Item Item { get; internal set; }
        [DataMemberAttribute]
        public string ReferenceId { get; internal set; }
        [DataMemberAttribute]
        public bool NeedsFixing { get; internal set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ServerId
    {
        public ServerId(string collectionId, string spaceId, string id, string wipUrn)
        {
            CollectionId = collectionId;
            SpaceId = spaceId;
            Id = id;
            WipUrn = wipUrn;
        }

        [DataMemberAttribute]
        public string CollectionId { get; private set; }

        [DataMemberAttribute]
        public string SpaceId { get; private set; }

        [DataMemberAttribute]
        public string Id { get; private set; }

        [DataMemberAttribute]
        public string WipUrn { get; private set; }

        /// <summary>
        /// Passes the four parts to the vtip constructor in the same order this class's constructor
        /// takes them: collection, space, id, then WIP URN.
        /// </summary>
        public Core.Service.DesktopConnectorService.vtip.ServerId ToTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.ServerId(this.CollectionId,
                                                                   this.SpaceId,
                                                                   this.Id,
                                                                   this.WipUrn);
        }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ServerIdToItemResult
    {
        internal ServerIdToItemResult(Core.Service.DesktopConnectorService.vtip.ServerIdToItemResult source)
        {
            this.ItemResult = source.ItemResult;
            this.Item = source.Item != null ? new Item(source.Item) : null;
            // Builds a v7 ServerId from the four parts of the vtip id, in the order that
            // ServerId.ToTip passes them back. Item is wrapped only when the source has one.
            this.Id = new ServerId(source.Id.CollectionId,
                                   source.Id.SpaceId,
                                   source.Id.Id,
                                   source.Id.WipUrn);
        }

        [DataMemberAttribute]
        public Result ItemResult { get; internal set; }

        [DataMemberAttribute]
        public ServerId Id { get; internal set; }

        [DataMemberAttribute]
        public Item Item { get; internal set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public class Subscription
    {
        /// <summary>
        /// Checks response through IsNotNull, then copies every field unchanged, including whether
        /// sync has completed this session.
        /// </summary>
        internal Subscription(Core.Service.DesktopConnectorService.vtip.Subscription response)
        {
            response.IsNotNull(nameof(response));

            this.DriveType = response.DriveType;
            this.Id = response.Id;
            this.Name = response.Name;
            this.Path = response.Path;
            this.State = response.State;
            this.ProjectId = response.ProjectId;
            this.HasSyncCompletedThisSession = response.HasSyncCompletedThisSession;
        }

        [DataMemberAttribute]
        public string DriveType { get; internal set; }

        [DataMemberAttribute]
        public string Id { get; internal set; }

        [DataMemberAttribute]
        public string Name { get; internal set; }

        [DataMemberAttribute]
        public string Path { get; internal set; }

        [DataMemberAttribute]
        public SubscriptionState State { get; internal set; }

        [DataMemberAttribute]
        public string ProjectId { get; internal set; }

        [DataMemberAttribute]
        public bool HasSyncCompletedThisSession { get; internal set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class TranslationItem
    {
        public TranslationItem(Core.Service.DesktopConnectorService.vtip.TranslationItem source)
        {
            source.IsNotNull(nameof(source));

            this.ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            this.TranslationType = source.TranslationType;
            this.OutputPath = source.OutputPath;
            // A null parameter list becomes an empty sequence. The Select is deferred, so new
            // KeyValueProperty wrappers are created each time CustomParameters is enumerated, and
            // each pass reads the source's current entries.
            this.CustomParameters = source.CustomParameters?.Select(i => new KeyValueProperty
            {
                Key = i.Key,
                Value = i.Value
            }) ?? Enumerable.Empty<KeyValueProperty>();
        }

        /// <summary>
        /// ItemId is converted only when present. CustomParameters is again mapped lazily, so each
        /// enumeration of the result's parameters creates new vtip pairs from this item's sequence.
        /// </summary>
        public Core.Service.DesktopConnectorService.vtip.TranslationItem toTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.TranslationItem
            {
                ItemId = this.ItemId?.ToTip(),
                TranslationType = this.TranslationType,
                OutputPath = this.OutputPath,
                CustomParameters = this.CustomParameters?.Select(i => new Core.Service.DesktopConnectorService.vtip.KeyValueProperty
                {
                    Key = i.Key,
                    Value = i.Value
                })
            };
        }

        [DataMemberAttribute]
        public ItemId ItemId { get; private set; }

        [DataMemberAttribute]
        public string TranslationType { get; private set; }

        [DataMemberAttribute]
        public string OutputPath { get; private set; }

        [DataMemberAttribute]
        public IEnumerable<KeyValueProperty> CustomParameters { get; private set; }
    }

    [DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class TranslationResult
    {
        public TranslationResult(Core.Service.DesktopConnectorService.vtip.TranslationResult source)
        {
            source.IsNotNull(nameof(source));

            // ItemId is wrapped only when present. LocalPath and ItemResult are copied unchanged,
            // so a result can report a failure without an item id.
            this.ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            this.LocalPath = source.LocalPath;
            this.ItemResult = source.ItemResult;
        }

        [DataMemberAttribute]
        public ItemId ItemId { get; private set; }

        [DataMemberAttribute]
        public string LocalPath { get; private set; }

        [DataMemberAttribute]
        public Result ItemResult { get; private set; }
    }
}
