/*
 * Converts lock results from the internal service into contract types. LockResponse reports the
 * outcome of a lock request for one item, and LockStatusResponse holds an array of LockStatus.
 * LockStatus gives an item's lock state, owner and time, whether it can be locked or unlocked, and
 * extra exception properties. Enum values are mapped with ToEnum, and item ids go through ItemId's
 * conversion constructor.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public class LockResponse
    {
        internal LockResponse(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.LockResponse response)
        {
            // ItemId's constructor throws ArgumentNullException if the response carries no item
            // id.
            ItemId = new ItemId(response.ItemId);
            Result = response.Result.ToEnum<LockResult>();
            Message = response.Message;
        }

        [DataMember]
        public ItemId ItemId { get; set; }

        [DataMember]
        public LockResult Result { get; set; }

        [DataMember]
        public string Message { set; get; }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public struct LockStatusResponse
    {
        internal LockStatusResponse(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.LockStatusResponse response)
        {
            // Converts the statuses eagerly with ToArray, passing each element through
            // LockStatus's conversion constructor.
            Status = response.Status.Select(x => new LockStatus(x)).ToArray();
        }

        [DataMember]
        public LockStatus[] Status { get; set; }
    }

    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    public struct LockStatus
    {
        internal LockStatus(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.LockStatus status)
        {
            ItemId = new ItemId(status.ItemId);
            State = status.State.ToEnum<LockState>();
            LockOwner = status.LockOwner;
            LockTime = status.LockTime;
            CanLock = status.CanLock.ToEnum<FeatureAvailability>();
            CanUnlock = status.CanUnlock.ToEnum<FeatureAvailability>();
            // The null-conditional operator keeps a null ExceptionProperties list null. Otherwise
            // each entry is copied into a new KeyValueProperty.
            ExceptionProperties = status.ExceptionProperties?.Select(x => new KeyValueProperty(x)).ToArray();
        }

        [DataMember]
        public ItemId ItemId { get; set; }

        [DataMember]
        public LockState State { get; set; }

        [DataMember]
        public string LockOwner { get; set; }

        [DataMember]
        public DateTime LockTime { get; set; }

        [DataMember]
        public FeatureAvailability CanLock { get; set; }

        [DataMember]
        public FeatureAvailability CanUnlock { get; set; }

        [DataMember]
        public KeyValueProperty[] ExceptionProperties { get; set; }
    }
}
