using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    /// <summary>
    /// Lock state of item.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    public enum LockState
    {
        /// <summary>
        /// Provider does not support locking.
        /// </summary>
        [EnumMember]
        LockingNotSupported,

        /// <summary>
        /// Provider does not know the lock state.
        /// </summary>
        [EnumMember]
        Unknown,

        /// <summary>
        /// Item is not locked.
        /// </summary>
        [EnumMember]
        NotLocked,

        /// <summary>
        /// Item is locked by current user.
        /// </summary>
        [EnumMember]
        LockedByMe,

        /// <summary>
        /// Item is locked by another user.
        /// </summary>
        [EnumMember]
        LockedByOther
    }
}
