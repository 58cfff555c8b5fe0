/*
 * Carries a translation request across the service contract and converts it to and from the
 * internal Tip.TranslationItem. The constructor copies fields in from a Tip item, and toTip copies
 * them back out into a new one. Each direction wraps the item id and rebuilds the custom key/value
 * pairs as the matching type on its own side, while the two strings pass through unchanged.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using Melvitia.Server.Core.Service.DesktopConnectorService;

    using Tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
    internal class TranslationItem
    {
        public TranslationItem(Tip.TranslationItem source)
        {
            ItemId = source.ItemId != null
                ? new ItemId(source.ItemId) : null;
            TranslationType = source.TranslationType;
            OutputPath = source.OutputPath;
            // Select is lazy, so the pairs are converted only when the sequence is enumerated, and
            // each enumeration builds new KeyValueProperty objects; a null source collection stays
            // null.
            CustomParameters = source.CustomParameters?.Select(i => new KeyValueProperty
            {
                Key = i.Key,
                Value = i.Value,
            });
        }

        public Tip.TranslationItem toTip()
        {
            var res = new Tip.TranslationItem
            {
                ItemId = ItemId.ToTip(),
                TranslationType = TranslationType,
                OutputPath = OutputPath,
            };
            // The null-conditional keeps a null CustomParameters null in the Tip item rather than
            // turning it into an empty sequence.
            res.CustomParameters = CustomParameters
                ?.Select(i => new Tip.KeyValueProperty
                {
                    Key = i.Key,
                    Value = i.Value,
                });

            return res;
        }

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
