/*
 * Reports what a command changed (created, updated, deleted and refresh-needing items), whether a
 * full reload is needed, and a status; it is built by copying a tip CommandResult.
 */
using System.Linq;
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class CommandResult
    {
        public CommandResult()
        {
            this.IsFullReloadRequired = false;
            this.Status = CommandStatus.Success;
        }

        /// <summary>
        /// A null source returns at once without the parameterless constructor's defaults. The item
        /// arrays stay null, IsFullReloadRequired stays false, and Status is CommandStatus's zero
        /// value rather than an explicit Success.
        /// </summary>
        public CommandResult(tip::CommandResult source)
        {
            if (source == null)
            {
                return;
            }

            // Each list is converted item by item into a new array; a null list stays null, and a
            // null element makes the Item constructor throw ArgumentNullException.
            this.ItemsCreated = source.ItemsCreated?.Select(i => new Item(i)).ToArray();
            this.ItemsUpdated = source.ItemsUpdated?.Select(i => new Item(i)).ToArray();
            this.ItemsDeleted = source.ItemsDeleted?.Select(i => new Item(i)).ToArray();
            this.ItemsRequiringRefresh = source.ItemsRequiringRefresh?.Select(i => new Item(i)).ToArray();
            this.IsFullReloadRequired = source.IsFullReloadRequired;
            this.Status = source.Status.ToEnum<CommandStatus>();
        }

        [DataMember]
        public Item[] ItemsCreated { get; internal set; }

        [DataMember]
        public Item[] ItemsUpdated { get; internal set; }

        [DataMember]
        public Item[] ItemsDeleted { get; internal set; }

        [DataMember]
        public Item[] ItemsRequiringRefresh { get; internal set; }

        [DataMember]
        public bool IsFullReloadRequired { get; internal set; }

        [DataMember]
        public CommandStatus Status { get; internal set; }
    }
}
