/*
 * Describes a translation request: an item id, translation type, output path and custom key/value
 * parameters. The constructor builds it from the vtip item and toTip converts it back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    internal class TranslationItem
    {
        public TranslationItem(Core.Service.DesktopConnectorService.vtip.TranslationItem source)
        {
            ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            TranslationType = source.TranslationType;
            OutputPath = source.OutputPath;
            // Select is deferred, so this projection reruns on every enumeration, including
            // serialization, instead of holding a copied list; null parameters stay null.
            CustomParameters = source.CustomParameters?.Select(i => new KeyValueProperty()
            {
                Key = i.Key,
                Value = i.Value
            });
        }

        /// <summary>
        /// ItemId must be set, since ToTip is called on it directly; null CustomParameters map to
        /// null.
        /// </summary>
        public Core.Service.DesktopConnectorService.vtip.TranslationItem toTip()
        {
            return new Core.Service.DesktopConnectorService.vtip.TranslationItem
            {
                ItemId = ItemId.ToTip(),
                TranslationType = TranslationType,
                OutputPath = OutputPath,
                CustomParameters = CustomParameters?.Select(i => new Core.Service.DesktopConnectorService.vtip.KeyValueProperty
                {
                    Key = i.Key,
                    Value = i.Value
                })
            };
        }

        [DataMember] public ItemId ItemId { get; internal set; }

        [DataMember] public string TranslationType { get; internal set; }

        [DataMember] public string OutputPath { get; internal set; }

        [DataMember] public IEnumerable<KeyValueProperty> CustomParameters { get; internal set; }
    }
}
