/*
 * Holds one translation's outcome, built from the vtip result. A null item id stays null, the
 * local path is copied, and ItemResult passes through ToEnum<Result>.
 */
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    internal class TranslationResult
    {
        public TranslationResult(Core.Service.DesktopConnectorService.vtip.TranslationResult source)
        {
            ItemId = source.ItemId != null ? new ItemId(source.ItemId) : null;
            LocalPath = source.LocalPath;
            ItemResult = source.ItemResult.ToEnum<Result>();
        }

        [DataMember] public ItemId ItemId { get; internal set; }

        [DataMember] public string LocalPath { get; internal set; }

        [DataMember] public Result ItemResult { get; internal set; }
    }
}
