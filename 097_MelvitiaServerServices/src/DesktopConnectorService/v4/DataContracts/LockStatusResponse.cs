/*
 * Reports lock status for items as value-type contracts, where LockStatusResponse wraps an array
 * of LockStatus. Each LockStatus is built from the matching tip status. Its item id is flattened
 * to a string, its state and its lock and unlock availabilities go through ToEnum, and its owner,
 * time and exception properties are copied.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public struct LockStatusResponse
    {
        internal LockStatusResponse(Core.Service.DesktopConnectorService.vtip.LockStatusResponse response)
        {
            // Enumerable.Select throws ArgumentNullException if response.Status is null; a default
            // struct leaves Status null.
            Status = response.Status.Select(x => new LockStatus(x)).ToArray();
        }

        [DataMember]
        public LockStatus[] Status { get; set; }
    }

    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public struct LockStatus
    {
        internal LockStatus(tip::LockStatus status)
        {
            ItemId = status.ItemId.Data;
            State = status.State.ToEnum<LockState>();
            LockOwner = status.LockOwner;
            LockTime = status.LockTime;
            CanLock = status.CanLock.ToEnum<FeatureAvailability>();
            CanUnlock = status.CanUnlock.ToEnum<FeatureAvailability>();
            // A null exception list stays null rather than becoming an empty array.
            ExceptionProperties = status.ExceptionProperties?.Select(x => new KeyValueProperty(x))?.ToArray();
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
