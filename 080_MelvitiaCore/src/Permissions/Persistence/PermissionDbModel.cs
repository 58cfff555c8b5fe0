using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Globalization;

namespace Melvitia.Core.Permissions.Persistence
{
	/// <summary>
	/// A model representing a database persisted state of access permissions.
	/// </summary>
	internal sealed class PermissionDbModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PermissionDbModel"/> class.
		/// </summary>
		/// <param name="folderId">The folder ID for which this permission applies.</param>
		/// <param name="permissionLevel">The access permission level for the specified file system object.</param>
		/// <param name="isPermissionsApplied">True when the permission for this folder has been applied.</param>
		/// <param name="lastPermissionUpdateDateTimeString">The iso format string of the date and time when the last information on this permission was obtained or updated.</param>
		[LiteDB.BsonCtor]
		public PermissionDbModel(string folderId, CanonicalFilePermission permissionLevel, bool isPermissionsApplied,
			string lastPermissionUpdateDateTimeString)
		{
			// Both values are required; the timestamp string must parse or construction fails.
			Check.IsNotNullOrWhitespace(folderId, nameof(folderId));
			Check.IsNotNullOrWhitespace(lastPermissionUpdateDateTimeString, nameof(lastPermissionUpdateDateTimeString));

			FolderId = folderId;
			PermissionLevel = permissionLevel;
			IsPermissionsApplied = isPermissionsApplied;
			LastPermissionUpdateDateTimeString = lastPermissionUpdateDateTimeString;
			// Parsing with RoundtripKind keeps the Kind written by the "O" format, so a UTC value
			// stored as "2024-01-02T03:04:05.0000000Z" reads back as UTC rather than local time.
			LastPermissionUpdateDateTime = DateTime.Parse(lastPermissionUpdateDateTimeString,
				CultureInfo.InvariantCulture,
				DateTimeStyles.RoundtripKind);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PermissionDbModel"/> class.
		/// </summary>
		/// <param name="folderId">The folder ID for which this permission applies.</param>
		/// <param name="permissionLevel">The access permission level for the specified file system object.</param>
		/// <param name="isPermissionsApplied">True when the permission for this folder has been applied.</param>
		/// <param name="lastPermissionUpdateDateTime">The date and time when the last information on this permission was obtained or updated.</param>
		public PermissionDbModel(string folderId, CanonicalFilePermission permissionLevel, bool isPermissionsApplied,
			DateTime lastPermissionUpdateDateTime)
			: this(folderId, permissionLevel, isPermissionsApplied,
				lastPermissionUpdateDateTime.ToString("O", CultureInfo.InvariantCulture))
		{
		}

		/// <summary>
		/// Folder ID.
		/// </summary>
		[LiteDB.BsonId]
		public string FolderId { get; set; }

		/// <summary>
		/// Access permission level.
		/// </summary>
		public CanonicalFilePermission PermissionLevel { get; }

		/// <summary>
		/// True when a permission for this folder has been applied.
		/// </summary>
		public bool IsPermissionsApplied { get; set; }

		/// <summary>
		/// The date and time when the last information on this permission was obtained or updated.
		/// </summary>
		[LiteDB.BsonIgnore]
		public DateTime LastPermissionUpdateDateTime { get; }

		/// <summary>
		/// The string of the date and time in iso format when the last information on this permission was obtained or updated.
		/// </summary>
		public string LastPermissionUpdateDateTimeString { get; }
	}
}
