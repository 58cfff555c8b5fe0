/*
 * Groups string constants by data source (Disk, Vault) plus a shared Provider group, and within
 * each by role: method names, parameter keys and property keys. All are const fields, so their
 * values are compiled into each place that uses them, and a changed value only takes effect where
 * that code is rebuilt. Most values equal their field name; the exceptions are noted where they
 * occur. Keys of the same text in different groups match each other, since only the string value
 * is compared.
 */
namespace Melvitia.AddIns.Constants
{
	/// <summary>
	/// Constants used with the Disk Data Source
	/// </summary>
	internal static class Disk
	{
		internal static class Methods
		{
			public const string UploadFromWorkspaceCompleted = "UploadFromWorkspaceCompleted";
			public const string UnitTestRename = "UnitTestRename";
			public const string UpdateOfflineAvailabilityFilterTime = "UpdateOfflineAvailabilityFilterTime";
		}
		internal static class Parameters
		{
			public const string Result = "Result";
			public const string PathPrefixOverride = "PathPrefixOverride";
			public const string HasMetadata = "HasMetadata";
			public const string ShellCasePath = "ShellCasePath";
			public const string RelativePath = "RelativePath";
			public const string Id = "Id";
			public const string CreateTime = "CreateTime";
			public const string LastModifiedTime = "LastModifiedTime";
			public const string SourceCreateTime = "SourceCreateTime";
			public const string SourceLastModifiedTime = "SourceLastModifiedTime";
			public const string SourceOriginalChecksum = "SourceOriginalChecksum";
		}
		internal static class Properties
		{
			public const string AdjustForCFile = "AdjustForCFile";
			public const string WriteCFile = "WriteCFile";
			public const string SendFileToRecycleBin = "SendFileToRecycleBin";
			/// <summary>
			/// This is the only value here that ends in a colon, so it is the leading part of a
			/// longer key rather than a whole key.
			/// </summary>
			public const string CFileMetaDataPropertyPrefix = "CFileMetaProperty:";
			public const string InventorProjectFile = "InventorProjectFile";
			public const string TargetWorkspaceRoot = "TargetWorkspaceRoot";
			public const string IncludeHidden = "IncludeHidden";
			public const string OriginalLastModifiedDate = "OriginalLastModifiedDate";
			public const string OriginalCreateDate = "OriginalCreateDate";
			public const string OriginalChecksum = "OriginalChecksum";
			public const string FileName = "FileName";
			public const string OpenFilePaths = "OpenFilePaths";
			public const string MissingCFile = "MissingCFile";
			public const string TopLevelFolderCreated = "TopLevelFolderCreated";
		}
	}

	/// <summary>
	/// Common constants used with the Provider View and Bridge
	/// </summary>
	internal static class Provider
	{
		internal static class Methods
		{
			public const string ReferencesFixedWithoutFileTransfer = "ReferencesFixedWithoutFileTransfer";
		}

		internal static class Parameters
		{
			public const string FileOnDisk = "FileOnDisk";
			public const string Item = "Item";
			/// <summary>
			/// The field name has a Key suffix that the string value lacks, so the value actually
			/// used is "OpenTracingHandshake".
			/// </summary>
			public const string OpenTracingHandshakeKey = "OpenTracingHandshake";
		}
	}

	/// <summary>
	/// Constants used with the Vault Data Source
	/// </summary>
	internal static class Vault
	{
		internal static class Methods
		{
			public const string WriteVFile = "WriteVFile";
			/// <summary>
			/// This name of this method must match the method name in DriveQueryWriteConditions in Cloud.git
			/// We need that method to be agnostic of the data source.
			/// </summary>
			public const string ShouldUploadFiles = "ShouldUploadFiles";
		}

		internal static class Parameters
		{
			/// <summary>
			/// Holds the same string as Provider.Parameters.FileOnDisk, so either constant names
			/// the same key.
			/// </summary>
			public const string FileOnDisk = "FileOnDisk";
			/// <summary>
			/// The name differs from its value: VaultItem holds "Item", which is identical to
			/// Provider.Parameters.Item.
			/// </summary>
			public const string VaultItem = "Item";
		}

		internal static class Properties
		{
			public const string MasterId = "MasterId";
		}
	}
}
