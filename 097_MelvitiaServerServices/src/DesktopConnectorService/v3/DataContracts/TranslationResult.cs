/*
 * Carries a tip translation result to the client as a v3 data contract, copying ItemId, LocalPath
 * and the item's outcome. The setters are internal, so only this assembly fills them.
 */
using System.Runtime.Serialization;

using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

using TipTranslationResult = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.TranslationResult;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3")]
    internal class TranslationResult
    {
        public TranslationResult(TipTranslationResult source)
        {
            // A null source ItemId stays null and is not wrapped.
            ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            LocalPath = source.LocalPath;
            // The ToEnum extension turns the tip ItemResult into the v3 Result enum.
            ItemResult = source.ItemResult.ToEnum<Result>();
        }

        [DataMember]
        public ItemId ItemId { get; internal set; }

        [DataMember]
        public string LocalPath { get; internal set; }

        [DataMember]
        public Result ItemResult { get; internal set; }
    }
}
