using Melvitia.Core.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;

using SE = SyncEngine.Model;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    /// <summary>
    /// Encapsulates descriptive information and user actions for a synchronization conflict.
    /// </summary>
    public abstract class ConflictResolution
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictResolution"/> class.
        /// </summary>
        /// <param name="type">Conflict type reported by the sync engine.</param>
        /// <param name="conflict">Full conflict payload returned by the sync engine.</param>
        protected ConflictResolution(SE.ConflictType type, SE.DiffConflict conflict)
        {
            Type = type;
            Conflict = conflict;
        }

        /// <summary>
        /// Conflict type reported by the sync engine.
        /// </summary>
        public SE.ConflictType Type { get; }

        /// <summary>
        /// Raw conflict information returned by the sync engine.
        /// </summary>
        public SE.DiffConflict Conflict { get; }

        /// <summary>
        /// Gets or sets a human-readable description of the conflict.
        /// </summary>
        public string Description { get; protected set; } = string.Empty;

        /// <summary>
        /// Gets or sets a description of the local change that triggered the conflict.
        /// </summary>
        public string LocalChangeDescription { get; protected set; } = string.Empty;

        /// <summary>
        /// Gets or sets a description of the remote change that triggered the conflict.
        /// </summary>
        public string RemoteChangeDescription { get; protected set; } = string.Empty;

        /// <summary>
        /// Holds the ordered list of user actions that can resolve the conflict.
        /// </summary>
        protected List<ConflictAction> ActionsList { get; } = new List<ConflictAction>();

        /// <summary>
        /// Gets the set of mutually exclusive actions the user can execute to resolve this conflict.
        /// </summary>
        public IReadOnlyCollection<ConflictAction> Actions => ActionsList;

        /// <summary>
        /// Formats the timestamp for display in the conflict resolver using the current culture's general date/time pattern.
        /// </summary>
        /// <param name="time">Timestamp value emitted by the sync engine in UTC.</param>
        /// <returns>Localized string representation.</returns>
        protected static string FormatDateTime(DateTimeOffset time)
        {
            // DateTime drops the offset, so ToLocalTime treats it by its Kind; the UTC input is
            // what makes the conversion correct.
            DateTime localTime = time.DateTime;
            localTime = localTime.ToLocalTime();
            // "g" is the culture's general short date with short time pattern.
            return localTime.ToString("g", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Formats the timestamp for display in the conflict resolver using the current culture's short date pattern.
        /// </summary>
        /// <param name="time">Timestamp value emitted by the sync engine in UTC.</param>
        /// <returns>Localized string representation.</returns>
        protected static string FormatDate(DateTimeOffset time)
        {
            DateTime localTime = time.DateTime;
            localTime = localTime.ToLocalTime();
            return localTime.ToString("d", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Formats the timestamp for display in the conflict resolver using the current culture's short time pattern.
        /// </summary>
        /// <param name="time">Timestamp value emitted by the sync engine in UTC.</param>
        /// <returns>Localized string representation.</returns>
        protected static string FormatTime(DateTimeOffset time)
        {
            DateTime localTime = time.DateTime;
            localTime = localTime.ToLocalTime();
            return localTime.ToString("t", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Get the localized description of the local change.
        /// </summary>
        /// <param name="local">The record describing the local change.</param>
        /// <returns>User readable message.</returns>
        protected static string GetLocalChangeDescription(SE.DiffRecord local)
        {
            bool isFile = local.IsFileOperation;

            // Only the four record kinds are mapped; any other DiffRecord subtype throws.
            return local switch
            {
                SE.DiffRecord.Modify => isFile ? Resources.ConflictResolver_LocalChangeDescription_Update_File : Resources.ConflictResolver_LocalChangeDescription_Update_Folder,
                SE.DiffRecord.Create => isFile ? Resources.ConflictResolver_LocalChangeDescription_Create_File : Resources.ConflictResolver_LocalChangeDescription_Create_Folder,
                SE.DiffRecord.Move => isFile ? Resources.ConflictResolver_LocalChangeDescription_Move_File : Resources.ConflictResolver_LocalChangeDescription_Move_Folder,
                SE.DiffRecord.Delete => isFile ? Resources.ConflictResolver_LocalChangeDescription_Delete_File : Resources.ConflictResolver_LocalChangeDescription_Delete_Folder,
                _ => throw new ArgumentException("Invalid DiffRecord type"),
            }; ;
        }

        /// <summary>
        /// Get the localized description of a remote change. This will is a format template that needs to be filled using string.Format()
        /// to get the final description.
        /// </summary>
        /// <param name="remote">The record describing the remote change.</param>
        /// <returns>User readable message.</returns>
        protected static string GetRemoteChangeDescriptionTemplate(SE.DiffRecord remote)
        {
            bool isFile = remote.IsFileOperation;

            // The result still needs string.Format with values such as the remote modification
            // time.
            return remote switch
            {
                SE.DiffRecord.Modify => isFile ? Resources.ConflictResolver_RemoteChangeDescription_Update_File : Resources.ConflictResolver_RemoteChangeDescription_Update_Folder,
                SE.DiffRecord.Create => isFile ? Resources.ConflictResolver_RemoteChangeDescription_Create_File : Resources.ConflictResolver_RemoteChangeDescription_Create_Folder,
                SE.DiffRecord.Move => isFile ? Resources.ConflictResolver_RemoteChangeDescription_Move_File : Resources.ConflictResolver_RemoteChangeDescription_Move_Folder,
                SE.DiffRecord.Delete => isFile ? Resources.ConflictResolver_RemoteChangeDescription_Delete_File : Resources.ConflictResolver_RemoteChangeDescription_Delete_Folder,
                _ => throw new ArgumentException("Invalid DiffRecord type"),
            }; ;
        }
    }
}
