/*
 * Holds the target of a command request (selected items, container, parent window handle,
 * workspace root and two request flags), and ToTip copies it field by field into the internal
 * command context, converting each ItemId with its own ToTip.
 */
using System.Linq;
using System.Runtime.Serialization;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using TipCommandContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandContext;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class CommandContext
    {
        public CommandContext(string workspaceRoot)
        {
            WorkspaceRoot = workspaceRoot;
        }

        /// <summary>
        /// Chains with string.Empty, so a context built this way has an empty, not null,
        /// WorkspaceRoot.
        /// </summary>
        public CommandContext()
            : this(string.Empty)
        {
        }

        public TipCommandContext ToTip()
        {
            TipCommandContext tipContext = new TipCommandContext(WorkspaceRoot);
            // A second name for the same object, so setting ItemIds through it sets them on the
            // returned tipContext.
            TipCommandContext tipSmActivityCommandContext = tipContext;
            var itemIds = ItemIds;
            // A null ItemIds array or ContainerId stays null; otherwise each id is converted and
            // the sequence is materialized into an array.
            tipSmActivityCommandContext.ItemIds = itemIds != null ?
                                                  itemIds.Select(i => i.ToTip()).ToArray() : null;
            tipContext.ContainerId = ContainerId?.ToTip();
            tipContext.ParentWindowHandle = ParentWindowHandle;
            tipContext.AllowGUICommands = AllowGUICommands;
            tipContext.IsTreeviewRequest = IsTreeviewRequest;
            return tipContext;
        }

        [DataMember]
        public ItemId[] ItemIds { get; internal set; }

        [DataMember]
        public ItemId ContainerId { get; internal set; }

        [DataMember]
        public nint ParentWindowHandle { get; internal set; }

        [DataMember]
        public string WorkspaceRoot { get; private set; }

        [DataMember]
        public bool AllowGUICommands { get; internal set; }

        [DataMember]
        public bool IsTreeviewRequest { get; internal set; }
    }
}
