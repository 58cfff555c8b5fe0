/*
 * Holds the context a v4 command runs in and copies it into a tip CommandContext for the internal
 * service. That context is the selected item ids, the container, the parent window handle, the
 * workspace root and two flags.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class CommandContext
    {
        public CommandContext(string workspaceRoot)
        {
            this.WorkspaceRoot = workspaceRoot;
        }

        /// <summary>
        /// Uses an empty string, not null, as the workspace root when none is given.
        /// </summary>
        public CommandContext()
            : this(String.Empty)
        {
        }

        public tip::CommandContext ToTip()
        {
            // Only WorkspaceRoot goes through the constructor and the rest is assigned afterwards.
            // A null ItemIds or ContainerId is passed on as null, and each id is converted with
            // ItemId.ToTip into a new array.
            var result = new tip::CommandContext(this.WorkspaceRoot);
            result.ItemIds = ItemIds?.Select(i => i.ToTip()).ToArray();
            result.ContainerId = ContainerId?.ToTip();
            result.ParentWindowHandle = ParentWindowHandle;
            result.AllowGUICommands = AllowGUICommands;
            result.IsTreeviewRequest = IsTreeviewRequest;
            return result;
        }

        [DataMember]
        public ItemId[] ItemIds { get; internal set; }

        [DataMember]
        public ItemId ContainerId { get; internal set; }

        [DataMember]
        public IntPtr ParentWindowHandle { get; internal set; }

        [DataMember]
        public string WorkspaceRoot { get; private set; }

        [DataMember]
        public bool AllowGUICommands { get; internal set; }

        [DataMember]
        public bool IsTreeviewRequest { get; internal set; }
    }
}
