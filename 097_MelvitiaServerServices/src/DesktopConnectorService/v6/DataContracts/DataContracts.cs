namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Serialized by name through EnumMember, so renaming a member breaks the contract while
    /// reordering changes only the numeric value.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    enum DataType
    {
        /// <summary>
        /// Implicit values start at 0, so None is also the default-initialized value.
        /// </summary>
        [EnumMember]
        None,

        [EnumMember]
        String,

        [EnumMember]
        DateTime,

        [EnumMember]
        Long,

        [EnumMember]
        Decimal,

        [EnumMember]
        Boolean,

        [EnumMember]
        Image
    }

    /// <summary>
    /// There is no member 0, so a default-initialized ChildOptions holds an undefined value.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    enum ChildOptions
    {
        [EnumMember]
        ContainersOnly = 1,

        [EnumMember]
        All = 2
    }

    /// <summary>
    /// Async means work continues after the call returns, so treat it as neither Success nor
    /// Failure.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    enum CommandStatus
    {
        [EnumMember]
        Success = 0,

        [EnumMember]
        Failure = 1,

        [EnumMember]
        Async = 2
    }

    /// <summary>
    /// A flags enum whose values combine; for example Copy | Move is 3. Each new member needs its
    /// own power of two.
    /// </summary>
    [Flags]
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    public enum DropEffect
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Copy = 1,

        [EnumMember]
        Move = 2,

        [EnumMember]
        Link = 4
    }

    /// <summary>
    /// The values are ordered by visibility, from hidden through disabled to enabled.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    public enum FeatureAvailability
    {
        [EnumMember]
        Hidden = 0,

        [EnumMember]
        Disabled = 1,

        [EnumMember]
        Enabled = 2
    }

    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    enum ImageFormat
    {
        [EnumMember]
        Metafile,
        [EnumMember]
        Png,
        [EnumMember]
        Jpg
    }

    /// <summary>
    /// Returned in LockResponse by the lock and unlock operations.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    public enum LockResult
    {
        /// <summary>
        /// The file was locked successfully
        /// </summary>
        [EnumMember] Success = 0,

        /// <summary>
        /// Attempted to lock the file, but the lock failed because the file is locked by a different user.
        /// </summary>
        [EnumMember] FileLockedByAnotherUser = 1,

        /// <summary>
        /// Attempted to lock the file, but the lock failed because the file versioning system does not support locking.
        /// </summary>
        [EnumMember] LockNotSupported = 2,

        /// <summary>
        /// Attempted to lock the file, but the lock failed because the file versioning system requires users to lock files before checking them in.
        /// </summary>
        [EnumMember] LockRequired = 3,

        /// <summary>
        /// Attempted to lock the file, but the lock failed due to an unspecified failure.
        /// </summary>
        [EnumMember] Failure = 4,

        /// <summary>
        /// Attempted to lock the file, but cannot lock at this time because there are pending desktop connector actions such as sync, upload, or download operations.
        /// </summary>
        [EnumMember] BlockedByPendingAction = 5
    }

    /// <summary>
    /// LockingNotSupported (0) is the default value, so an unset field reads as unsupported rather
    /// than Unknown.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    public enum LockState
    {
        /// <summary>
        /// The file versioning system does not support file locking, hence the current lock status is unknown
        /// </summary>
        [EnumMember] LockingNotSupported = 0,

        /// <summary>
        /// The current status of the lock is unknown
        /// </summary>
        [EnumMember] Unknown = 1,

        /// <summary>
        /// The file is not locked
        /// </summary>
        [EnumMember] NotLocked = 2,

        /// <summary>
        /// The file is locked by the current user (operating system login)
        /// </summary>
        [EnumMember] LockedByMe = 3,

        /// <summary>
        /// The file is locked by a different user
        /// </summary>
        [EnumMember] LockedByOther = 4
    }

    /// <summary>
    /// Members after Success number on from 1, so NotLoggedIn is 2 and NotSupported is 8; inserting
    /// a member shifts every later number.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    enum Result
    {
        [EnumMember]
        Success = 1, // Do not set 0, as that's the default-initialized value

        [EnumMember]
        NotLoggedIn,

        [EnumMember]
        UnmountedDrive,

        [EnumMember]
        DriveOffline,

        [EnumMember]
        DriveNotFound,

        [EnumMember]
        ItemNotFound,

        [EnumMember]
        Unknown,

        [EnumMember]
        NotSupported
    }
}
