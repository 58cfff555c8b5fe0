using System.Runtime.Serialization;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
	#region Enums
	/// <summary>
	/// Each EnumMember serializes by name in this contract namespace. Renaming a member breaks
	/// existing clients, and numeric values matter only where the enum is cast.
	/// </summary>
	[DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
	public enum ChildOptions
	{
		/// <summary>
		/// Numbering starts at 1, so default(ChildOptions) is 0, which is neither ContainersOnly
		/// nor All; callers must set this explicitly.
		/// </summary>
		[EnumMember]
		ContainersOnly = 1,

		[EnumMember]
		All = 2
	}

	/// <summary>
	/// None (0) is also the default for an unset field, so a property with no declared type reads
	/// as None, not String.
	/// </summary>
	[DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
	public enum DataType
	{
		[EnumMember]
		None = 0,

		[EnumMember]
		String = 1,

		[EnumMember]
		DateTime = 2,

		[EnumMember]
		Long = 3,

		[EnumMember]
		Decimal = 4,

		[EnumMember]
		Boolean = 5,

		[EnumMember]
		Image = 6,

		[EnumMember]
		OBJECT_LOCK_INFO = 7
	}

	/// <summary>
	/// Async means the command was accepted but has not finished, so callers must not treat it as
	/// Success.
	/// </summary>
	[DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
	public enum CommandStatus
	{
		[EnumMember]
		Success = 0,

		[EnumMember]
		Failure = 1,

		[EnumMember]
		Async = 2
	}

	/// <summary>
	/// Values are powers of two so they combine as flags, e.g. Copy | Move = 3 and Copy | Move |
	/// Link = 7; None (0) means no effect and cannot be tested with HasFlag.
	/// </summary>
	[System.Flags]
	[DataContractAttribute(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1")]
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

	#endregion

	#region Feature Support and Availability

	/// <summary>
	/// Represents the level of fidelity for a specific feature in a specific file format
	/// </summary>
	public enum FeatureAvailability
	{
		/// <summary>
		/// Can not see/use the feature
		/// </summary>
		Hidden,

		/// <summary>
		/// Feature is visible, but can't use it
		/// </summary>
		Disabled,

		/// <summary>
		/// Feature is available
		/// </summary>
		Enabled,
	}


	#endregion

    /// <summary>
    /// The enumeration of add file operations we hope to support in the ability to add files from Explorer menu action which is multiple file AND folder selects.
    /// </summary>
    internal enum AddFilesToMelvitiaFromExplorerPhase2Strategy
    {
        /// <summary>
        /// When we show the user the add file result UI, and they hit OK, the UploadFromWorkspaceUploadOperationWorkspace will take the uploaded files and upload them together, preserving structure.
        /// This means no .ipj project files in Inventor/Vault.
        /// </summary>
        UploadFromWorkspace,

        /// <summary>
		/// Deprecated
		/// Code to give final RelativePath the same as the original RelativePath was written, with each final folder pulled off the current cache path to synchronously create the folder
		/// i.e. Desktop\DSTestData\Folder1\SubFolder2 -> Desktop, Desktop\DSTestData, etc.
		/// </summary>
		SendAllDeprecated,

		/// <summary>
		/// Deprecated
		/// Code to give final RelativePath the same as the original RelativePath, with each final folder pulled off the current cache path to synchronously create the folder
		/// i.e. Desktop\DSTestData\Folder1\SubFolder2 -> Desktop, Desktop\DSTestData, etc.
		/// </summary>
		SyncDeprecated,
	}
}
