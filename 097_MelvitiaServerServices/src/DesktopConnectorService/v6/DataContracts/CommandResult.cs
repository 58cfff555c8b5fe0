/*
 * Reports the outcome of a command: the items created, updated, deleted or needing a refresh,
 * whether a full reload is required, and a status. The conversion constructor maps each vtip item
 * array into new Item objects and turns the vtip status into a CommandStatus through ToEnum.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class CommandResult
    {
        /// <summary>
        /// A fresh result reports success with no full reload, and all four item arrays are null.
        /// </summary>
        public CommandResult()
        {
            IsFullReloadRequired = false;
            this.Status = CommandStatus.Success;
        }

        public CommandResult(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandResult source)
        {
            // A null source returns here and leaves every property at its type default: null
            // arrays, false for IsFullReloadRequired and the default CommandStatus value. This
            // differs from the explicit Success set by the parameterless constructor.
            if (source == null)
                return;

            ItemsCreated = source.ItemsCreated == null ? null : source.ItemsCreated.Select(i => new Item(i)).ToArray();
            ItemsUpdated = source.ItemsUpdated == null ? null : source.ItemsUpdated.Select(i => new Item(i)).ToArray();
            ItemsDeleted = source.ItemsDeleted == null ? null : source.ItemsDeleted.Select(i => new Item(i)).ToArray();
            ItemsRequiringRefresh = source.ItemsRequiringRefresh == null ? null : source.ItemsRequiringRefresh.Select(i => new Item(i)).ToArray();
            IsFullReloadRequired = source.IsFullReloadRequired;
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
