/*
 * Reports the outcome of a command: items created, updated, deleted or needing refresh, whether a
 * full reload is needed, and a status. The second constructor builds it from the internal result
 * by wrapping each item in Item.
 */
using System.Linq;
using System.Runtime.Serialization;
using TipCommandResult = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandResult;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class CommandResult
    {
        public CommandResult()
        {
            IsFullReloadRequired = false;
            Status = CommandStatus.Success;
        }

        public CommandResult(TipCommandResult source)
        {
            // A null source returns before any assignment, so every property keeps its type
            // default; Status is then default(CommandStatus), not the Success that the
            // parameterless constructor sets.
            if (source == null)
            {
                return;
            }

            // Each list is converted independently; a null list stays null rather than becoming
            // empty.
            ItemsCreated = source.ItemsCreated?.Select(i => new Item(i)).ToArray();
            ItemsUpdated = source.ItemsUpdated?.Select(i => new Item(i)).ToArray();
            ItemsDeleted = source.ItemsDeleted?.Select(i => new Item(i)).ToArray();
            ItemsRequiringRefresh = source.ItemsRequiringRefresh?.Select(i => new Item(i)).ToArray();
            IsFullReloadRequired = source.IsFullReloadRequired;
            Status = source.Status.ToEnum<CommandStatus>();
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
