/*
 * Builds the service-side reply for one translated item from the internal Tip.TranslationResult,
 * copying its item id and local path and converting its status into the Result enum through
 * ToEnum.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using System.Runtime.Serialization;

    using Melvitia.Server.Core.Service.DesktopConnectorService;

    using Tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
    internal class TranslationResult
    {
        public TranslationResult(Tip.TranslationResult source)
        {
            // A null source ItemId stays null rather than being wrapped, so consumers must allow a
            // missing id.
            ItemId = source.ItemId != null
                ? new ItemId(source.ItemId) : null;
            LocalPath = source.LocalPath;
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
