/*
 * Maps translation requests and results between the core vtip model and the v4 data contracts.
 * TranslationItem converts both ways: its constructor copies a core item in, and toTip builds a
 * new core item from the v4 fields. Custom parameters are re-projected into the other side's
 * KeyValueProperty type in each direction. TranslationResult converts only from core to v4.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v4")]
    class TranslationItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TranslationItem(Core.Service.DesktopConnectorService.vtip.TranslationItem source)
        {
            // A missing core id stays null here instead of being wrapped in an ItemId.
            this.ItemId = source.ItemId == null ? null : new ItemId(source.ItemId);
            this.TranslationType = source.TranslationType;
            this.OutputPath = source.OutputPath;
            // Select is deferred, so new KeyValueProperty objects are created each time
            // CustomParameters is enumerated. A null source list leaves the property null rather
            // than empty.
            this.CustomParameters = source.CustomParameters?.Select(i => new KeyValueProperty()
            {
                Key = i.Key,
                Value = i.Value
            });
        }

        /// <summary>
        /// The Item Id to submit
        /// </summary>
        [DataMember]
        public ItemId ItemId { get; internal set; }

        /// <summary>
        /// Translation type
        /// </summary>
        [DataMember]
        public string TranslationType { get; internal set; }

        /// <summary>
        /// The output path of the translated file
        /// </summary>
        [DataMember]
        public string OutputPath { get; internal set; }

        /// <summary>
        /// The translation custom settings
        /// </summary>
        [DataMember]
        public IEnumerable<KeyValueProperty> CustomParameters { get; internal set; }

        /// <summary>
        /// Builds a fresh core item from the current v4 fields. Custom parameters are mapped lazily
        /// the same way as in the constructor, so null stays null.
        /// </summary>
        public Core.Service.DesktopConnectorService.vtip.TranslationItem toTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.TranslationItem() {
                ItemId = this.ItemId.ToTip(),
                TranslationType = this.TranslationType,
                OutputPath = this.OutputPath,
                CustomParameters = this.CustomParameters?.Select(i => new Core.Service.DesktopConnectorService.vtip.KeyValueProperty() {
                    Key = i.Key,
                    Value = i.Value
                })
            };
        }
    }

    /// <summary>
    /// Carries the outcome for one translated item back to the v4 caller, built only from a core
    /// result.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v4")]
    class TranslationResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TranslationResult(Core.Service.DesktopConnectorService.vtip.TranslationResult source)
        {
            this.ItemId = source.ItemId == null ? null : new ItemId(source.ItemId);
            this.LocalPath = source.LocalPath;
            // Converts the core item result into the v4 Result enum through the ToEnum extension.
            this.ItemResult = source.ItemResult.ToEnum<Result>();
        }

        /// <summary>
        /// ItemId
        /// </summary>
        [DataMember]
        public ItemId ItemId { get; internal set; }

        /// <summary>
        /// Local path
        /// </summary>
        [DataMember]
        public string LocalPath { get; internal set; }

        /// <summary>
        /// The result
        /// </summary>
        [DataMember]
        public Result ItemResult { get; internal set; }
    }
}
