/*
 * Declares the enums the desktop connector service exchanges, each a WCF data contract under one
 * shared XML namespace. DropEffect, FeatureAvailability, LockResult and LockState are public, and
 * the rest are internal.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    enum ChildOptions
    {
        /// <summary>
        /// Numbering starts at 1, so default(ChildOptions), which is 0, matches no named member.
        /// </summary>
        [EnumMember]ContainersOnly = 1,
        [EnumMember]All = 2
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    enum CommandStatus
    {
        [EnumMember]Success = 0,
        [EnumMember]Failure = 1,
        [EnumMember]Async = 2
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    enum DataType
    {
        [EnumMember]None = 0,
        [EnumMember]String = 1,
        [EnumMember]DateTime = 2,
        [EnumMember]Long = 3,
        [EnumMember]Decimal = 4,
        [EnumMember]Boolean = 5,
        [EnumMember]Image = 6
    }

    /// <summary>
    /// Flags: each member is a separate bit, so Copy | Link is 5 and None (0) means no bit is set.
    /// A new member needs the next unused power of two, 8.
    /// </summary>
    [Flags]
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    public enum DropEffect
    {
        [EnumMember]None = 0,
        [EnumMember]Copy = 1,
        [EnumMember]Move = 2,
        [EnumMember]Link = 4
    };

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    public enum FeatureAvailability
    {
        [EnumMember]Hidden = 0,
        [EnumMember]Disabled = 1,
        [EnumMember]Enabled = 2
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    enum ImageFormat
    {
        [EnumMember]Metafile = 0,
        [EnumMember]Png = 1,
        [EnumMember]Jpg = 2
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    public enum LockResult
    {
        /// <summary>
        /// Without explicit values the members number from 0 in declaration order, Success 0
        /// through Failure 4. Inserting or reordering a member shifts the numbers of those after
        /// it.
        /// </summary>
        [EnumMember]Success,
        [EnumMember]FileLockedByAnotherUser,
        [EnumMember]LockNotSupported,
        [EnumMember]LockRequired,
        [EnumMember]Failure
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    public enum LockState
    {
        /// <summary>
        /// Numbered implicitly like LockResult, so LockingNotSupported is 0 and is the default of
        /// an unset LockState.
        /// </summary>
        [EnumMember]LockingNotSupported,
        [EnumMember]Unknown,
        [EnumMember]NotLocked,
        [EnumMember]LockedByMe,
        [EnumMember]LockedByOther
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    enum Result
    {
        /// <summary>
        /// Only Success is set explicitly, and the rest count up from it: NotLoggedIn is 2 through
        /// NotSupported at 8. 0 names no member.
        /// </summary>
        [EnumMember]Success = 1,
        [EnumMember]NotLoggedIn,
        [EnumMember]UnmountedDrive,
        [EnumMember]DriveOffline,
        [EnumMember]DriveNotFound,
        [EnumMember]ItemNotFound,
        [EnumMember]Unknown,
        [EnumMember]NotSupported
    }
}
