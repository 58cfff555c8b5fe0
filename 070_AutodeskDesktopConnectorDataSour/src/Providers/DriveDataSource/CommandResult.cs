using V1500 = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary><para>This struct is used to keep track of a results from a DriveDataSource command.</para>
    /// <para>Both created, updated, and deleted may contain null entries or empty array, which is handeled as they where </para>
    /// <para>never spesified by the data source, all entries with the same permanent and logical ids as well as paths should represent the same item.</para></summary>
    public class CommandResult
    {
        /// <summary>Constructs a command result struct from the result of a command that may be asynchronious and may require a full data source reload.</summary>
        /// <param name="created">items that as a result of running the operation that generated this CommandResult now exists.</param>
        /// <param name="updated">items that as a result of running the operation that generated this CommandResult has changed.</param>
        /// <param name="deleted">items that as a result of running the operation that generated this CommandResult no longer exists.</param>
        /// <param name="status">the CommandStatus for the operation that generated this CommandResult.</param>
        /// <param name="fullReload">whether the datasource requires a full reload after the operation that generated this commandResult.</param>
        public CommandResult(CommandStatus status, IEnumerable<Item> created, IEnumerable<Item> updated, IEnumerable<Item> deleted, bool fullReload)
        {
            // Each collection is stored as given, so null stays null here and is only passed on as
            // null by ToProviderViews.
            this.Created = created;
            this.Updated = updated;
            this.Deleted = deleted;
            this.Status = status;
            this.FullReload = fullReload;
        }

        /// <summary>Constructs a command result struct from the result of a command known to succeed.</summary>
        /// <param name="created">items that as a result of running the commands operation now exists.</param>
        /// <param name="updated">items that as a result of running the commands operation has changed.</param>
        /// <param name="deleted">items that as a result of running the commands operation no longer exists.</param>
        public CommandResult(IEnumerable<Item> created, IEnumerable<Item> updated, IEnumerable<Item> deleted)
        {
            this.Created = created;
            this.Updated = updated;
            this.Deleted = deleted;
            // This overload always reports success and never asks for a reload; use the full
            // constructor for Failure, Async or Cancelled.
            this.Status = CommandStatus.Success;
            this.FullReload = false;
        }

        /// <summary>Constructs a command result struct from the result of a command that is known to succeeded but requires a full reload. </summary>
        /// <param name="fullReload">whether the datasource requires a full reload after the operation that generated this commandResult.</param>
        public CommandResult(bool fullReload)
        {
            // No item lists are given, so the host learns about changes only through the reload
            // when fullReload is true; with false this result carries no changes at all.
            this.Created = null;
            this.Updated = null;
            this.Deleted = null;
            this.Status = CommandStatus.Success;
            this.FullReload = fullReload;
        }

        /// <summary>Constructs a command result struct from the result of a command status.</summary>
        /// <param name="status">the CommandStatus for the operation that generated this CommandResult.</param>
        public CommandResult(CommandStatus status)
        {
            // Without item lists a Failure or Cancelled status reports nothing changed, and
            // FullReload stays false.
            this.Created = null;
            this.Updated = null;
            this.Deleted = null;
            this.Status = status;
            this.FullReload = false;
        }

        /// <summary>An array that may contain null entries or be empty. These items now exists..</summary>
        public IEnumerable<Item> Created { get; set; }

        /// <summary>An array that may contain null entries or be empty. These items has changed.</summary>
        public IEnumerable<Item> Updated { get; set; }

        /// <summary>An array that may contain null entries or be empty. These items no longer exists.</summary>
        public IEnumerable<Item> Deleted { get; set; }

        /// <summary>the CommandStatus for the operation that generated this CommandResult.</summary>
        public CommandStatus Status { get; set; }

        /// <summary>whether the datasource requires a full reload after the operation that generated this commandResult.</summary>
        public bool FullReload { get; set; }

        /// <summary>
        /// Null-conditional calls keep an unspecified list as null rather than sending an empty
        /// array, which the summary treats the same as never specified.
        /// </summary>
        internal V1500.CommandResult ToProviderViews()
        {
            // Argument order must match the V1500 constructor: created, updated, deleted, then
            // status and reload flag.
            return new V1500.CommandResult(Created?.ToProviderViews(), Updated?.ToProviderViews(), Deleted?.ToProviderViews(), (V1500.CommandStatus)Status, FullReload);
        }

        /// <summary>Variants of the CommandStatus enum type.</summary>
        public enum CommandStatus
        {
            /// <summary>the operation causeing the command was successfuliable</summary>
            Success,
            /// <summary>the operation causeing the command failed</summary>
            Failure,
            /// <summary>the operation causeing the command was defered and will be handeled asynchroniously. The results will apear in a future event callback</summary>
            Async,
            /// <summary>the user cancelled the operation causeing the command</summary>
            Cancelled
        }
    }
}
