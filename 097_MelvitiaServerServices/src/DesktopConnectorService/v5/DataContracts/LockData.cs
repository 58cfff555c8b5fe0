/*
 * Carries the results of lock requests: a per-item lock response, and a status response holding
 * one LockStatus for each item. Each constructor flattens the internal type, reducing item ids to
 * their Data strings and converting enums with ToEnum. The lock status also wraps each exception
 * property in KeyValueProperty.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using TipLockState = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.LockState;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    public class LockResponse
    {
        internal LockResponse(Core.Service.DesktopConnectorService.vtip.LockResponse response)
        {
            // Only the id's string is kept, so the contract exposes ItemId as a plain string
            // rather than an ItemId object.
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

    /// <summary>
    /// As a struct, default(LockStatusResponse) has a null Status array; only the internal
    /// constructor fills it.
    /// </summary>
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    public struct LockStatusResponse
    {
        internal LockStatusResponse(Core.Service.DesktopConnectorService.vtip.LockStatusResponse response)
        {
            Status = response.Status.Select(x => new LockStatus(x)).ToArray();
        }

        [DataMember]
        public LockStatus[] Status { get; set; }
    }

    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    public struct LockStatus
    {
        internal LockStatus(Core.Service.DesktopConnectorService.vtip.LockStatus status)
        {
            this.ItemId = status.ItemId.Data;
            State = status.State.ToEnum<LockState>();
            LockOwner = status.LockOwner;
            LockTime = status.LockTime;
            CanLock = status.CanLock.ToEnum<FeatureAvailability>();
            CanUnlock = status.CanUnlock.ToEnum<FeatureAvailability>();
            // A null property list stays null; otherwise each entry becomes a KeyValueProperty in
            // a new array.
            ExceptionProperties = status.ExceptionProperties?.Select(x => new KeyValueProperty(x)).ToArray();
        }

        [DataMember]
        public string ItemId { get; set; }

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
