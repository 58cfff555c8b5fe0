/*
 * Mirrors the tip TranslationItem as a v3 data contract. The constructor copies a tip item in, and
 * toTip builds a tip item back out, field by field. ItemId is wrapped in or unwrapped from the v3
 * ItemId type, and CustomParameters is projected into the other side's KeyValueProperty type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

using TipKeyValueProperty = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.KeyValueProperty;
using TipTranslationItem = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.TranslationItem;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3")]
    internal class TranslationItem
    {
        public TranslationItem(TipTranslationItem source)
        {
            // A null ItemId in the source stays null and is not wrapped.
            ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            TranslationType = source.TranslationType;
            OutputPath = source.OutputPath;
            // Select is deferred, so the new KeyValueProperty objects are created each time the
            // sequence is enumerated, reading the source's parameters at that time. A null source
            // sequence stays null.
            CustomParameters = source.CustomParameters?.Select(i => new KeyValueProperty { Key = i.Key, Value = i.Value });
        }

        public TipTranslationItem toTip() => new TipTranslationItem
        {
            ItemId = ItemId.ToTip(),
            TranslationType = TranslationType,
            OutputPath = OutputPath,
            CustomParameters = CustomParameters?.Select(i => new TipKeyValueProperty { Key = i.Key, Value = i.Value })
        };

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public string TranslationType { get; internal set; }

        [DataMember]
        public string OutputPath { get; internal set; }

        [DataMember]
        public IEnumerable<KeyValueProperty> CustomParameters { get; internal set; }
    }

}
