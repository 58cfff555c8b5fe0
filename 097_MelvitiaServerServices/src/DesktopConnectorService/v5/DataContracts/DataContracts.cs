/*
 * Data contracts for version 5 of the desktop connector service, with converters to and from the
 * core vtip types. Constructors that take a vtip source turn core data into wire objects, and
 * ToTip or toTip builds core objects from wire data. PropertyValues holds a list of PropertyValue
 * entries that can be added one at a time or merged in from another instance. TranslationItem
 * converts in both directions, while TranslationResult is only built from the core type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts {
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal class PropertySettings {
        /// <summary>
        /// Only ThumbnailSize is carried over into the new core object.
        /// </summary>
        public Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertySettings ToTip() {
            return new Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertySettings() {
                ThumbnailSize = this.ThumbnailSize
            };
        }

        [DataMember]
        public int ThumbnailSize { get; internal set; }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal class PropertyValues {
        public PropertyValues() {
            Values = new List<PropertyValue>();
        }

        public PropertyValues(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyValues source) {
            // Values ends up null when source or source.Values is null, whereas the parameterless
            // constructor always starts with an empty list.
            Values = source?.Values?.Select(v => new PropertyValue(v)).ToList();
        }

        internal void AddValue(Guid dataSourceId, string relativePath, string propDefId, object value, object displayValueOverride) {
            Values.Add(new PropertyValue(dataSourceId, relativePath, propDefId, value, displayValueOverride));
        }

        /// <summary>
        /// Each entry is copied through AddValue with its DisplayValue as the override, so display
        /// text survives the merge. There is no duplicate check: merging the same collection twice
        /// adds its entries twice. A null argument is ignored.
        /// </summary>
        internal void Merge(PropertyValues valuesToMerge) {
            if (valuesToMerge == null) {
                return;
            }
            foreach (PropertyValue val in valuesToMerge.Values) {
                this.AddValue(val.DataSourceId, val.RelativePath, val.PropertyDefinitionId, val.Value, val.DisplayValue);
            }
        }

        [DataMember]
        public IList<PropertyValue> Values { get; private set; }
    }

    /// <summary>
    /// KnownType lets an ImageInfo be serialized inside the object-typed Value and DisplayValue
    /// members.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    [KnownType(typeof(ImageInfo))]
    internal class PropertyValue {
        /// <summary>
        /// DisplayValue starts out null here and is set only by the five-argument overload after it
        /// chains to this constructor.
        /// </summary>
        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value) {
            this.DataSourceId = dataSourceId;
            this.RelativePath = relativePath;
            this.PropertyDefinitionId = propertyDefinitionId;
            this.Value = value;
            this.DisplayValue = null;
        }

        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value, object displayValueOverride) :
            this(dataSourceId, relativePath, propertyDefinitionId, value) {
            this.DisplayValue = displayValueOverride;
        }

        /// <summary>
        /// source must not be null, because its members are read in the chained call.
        /// </summary>
        public PropertyValue(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyValue source) :
            this(source.DataSourceId, source.RelativePath, source.PropertyDefinitionId, source.Value, source.DisplayValue) {
        }

        [DataMember]
        public Guid DataSourceId { get; private set; }

        [DataMember]
        public string RelativePath { get; private set; }

        [DataMember]
        public string PropertyDefinitionId { get; private set; }

        [DataMember]
        public object Value { get; private set; }

        [DataMember]
        public object DisplayValue { get; private set; }

        private string StrDisplayValue {
            get { return this.DisplayValue?.ToString(); }
        }

        private string StrValue {
            get { return this.Value?.ToString(); }
        }

        /// <summary>
        /// Display text wins over value text, and the type name is the last fallback. For example,
        /// DisplayValue null and Value 42 gives "42".
        /// </summary>
        public override string ToString() {
            return this.StrDisplayValue ?? this.StrValue ?? base.ToString();
        }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal class TranslationItem {
        public TranslationItem(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.TranslationItem source) {
            // A null core ItemId stays null rather than being wrapped.
            this.ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            this.TranslationType = source.TranslationType;
            this.OutputPath = source.OutputPath;
            // Select is lazy, so new KeyValueProperty objects are created each time the sequence
            // is enumerated. A null source leaves CustomParameters null.
            this.CustomParameters = source.CustomParameters?.Select(i => new KeyValueProperty() {
                Key = i.Key,
                Value = i.Value
            });
        }

        /// <summary>
        /// ItemId.ToTip() is called without a null check, so ItemId must be set before this is
        /// called. CustomParameters may be null and stays null.
        /// </summary>
        public Melvitia.Server.Core.Service.DesktopConnectorService.vtip.TranslationItem toTip() {
            var result = new Melvitia.Server.Core.Service.DesktopConnectorService.vtip.TranslationItem() {
                ItemId = this.ItemId.ToTip(),
                TranslationType = this.TranslationType,
                OutputPath = this.OutputPath,
            };
            result.CustomParameters = this.CustomParameters?.Select(i => new Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty() {
                Key = i.Key,
                Value = i.Value
            });

            return result;
        }

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public String TranslationType { get; internal set; }

        [DataMember]
        public String OutputPath { get; internal set; }

        [DataMember]
        public IEnumerable<KeyValueProperty> CustomParameters { get; internal set; }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal class TranslationResult {
        public TranslationResult(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.TranslationResult source) {
            this.ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            this.LocalPath = source.LocalPath;
            // The core ItemResult is mapped onto this contract's Result enum through ToEnum.
            this.ItemResult = source.ItemResult.ToEnum<Result>();
        }

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public String LocalPath { get; internal set; }

        [DataMember]
        public Result ItemResult { get; internal set; }
    }

}
