using System;
using System.Linq;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for results of the execution of a command
    /// </summary>
    [Serializable]
    public struct CommandResult
    {
        /// <summary>
        /// Constructor for CommandResult.
        /// </summary>
        public CommandResult(ItemContract[] created, ItemContract[] updated, ItemContract[] deleted, CommandStatus status, bool fullReload)
            : this()
        {
            this.Created = created;
            this.Updated = updated;
            this.Deleted = deleted;
            this.Status = status;
            // When FullReload is true, the parent folder is to be reloaded in full rather than
            // patched from the three item lists.
            this.FullReload = fullReload;
        }

        /// <summary>
        /// The items that were created as a result of the command.
        /// </summary>
        public ItemContract[] Created { get; set; }

        /// <summary>
        /// The items that were updated as a result of the command.
        /// </summary>
        public ItemContract[] Updated { get; set; }

        /// <summary>
        /// The items that were deleted as a result of the command.
        /// </summary>
        public ItemContract[] Deleted { get; set; }

        /// <summary>
        /// The status of the command result.
        /// </summary>
        public CommandStatus Status { get; set; }

        /// <summary>
        /// A boolean to indicate whether the command should full reload the parent folder.
        /// </summary>
        public bool FullReload { get; set; }


        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CommandResult))
            {
                return false;
            }

            CommandResult item = (CommandResult)obj;
            // Created is compared element by element (a null array equals only another null array),
            // while Updated and Deleted are compared with array Equals, and Status and FullReload
            // are compared by value.
            return (this.Created == null || item.Created == null ? this.Created == item.Created : this.Created.SequenceEqual(item.Created))
                && object.Equals(this.Updated, item.Updated) && object.Equals(this.Deleted, item.Deleted) && this.Status == item.Status && this.FullReload == item.FullReload;
        }

        /// <summary>
        /// See <see cref="IEquatable{CommandResult}.Equals(CommandResult)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(CommandResult item1, CommandResult item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{CommandResult}.Equals(CommandResult)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(CommandResult item1, CommandResult item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The hash combines the three item arrays (Created by its length, as it is compared by
            // content) and leaves out Status and FullReload.
            return (this.Created == null ? 0 : this.Created.Length) + (this.Updated == null ? 0 : this.Updated.GetHashCode())
                + (this.Deleted == null ? 0 : this.Deleted.GetHashCode());
        }
    }
}
