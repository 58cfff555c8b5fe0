/*
 * Flattens a tip lock response into an item id string, a LockResult and a message.
 */
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public class LockResponse
    {
        internal LockResponse(tip::LockResponse response)
        {
            // Keeps only the id's Data string, so the result carries no ItemId object; response
            // and its ItemId are dereferenced without a check.
            ItemId = response.ItemId.Data;
            Result = response.Result.ToEnum<LockResult>();
            Message = response.Message;
        }

        [DataMember]
        public string ItemId { get; set; }

        [DataMember]
        public LockResult Result { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
