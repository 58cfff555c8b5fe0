/*
 * Describes where and how a command runs: the selected item ids, the containing item, the parent
 * window handle, the workspace root, and flags for GUI commands and tree-view requests. ToTip
 * copies each value into a vtip CommandContext and converts the item ids one by one.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class CommandContext
    {
        public CommandContext(string workspaceRoot)
        {
            this.WorkspaceRoot = workspaceRoot;
        }

        /// <summary>
        /// Chains to the main constructor with an empty string, so WorkspaceRoot is not null when
        /// this constructor is used.
        /// </summary>
        public CommandContext()
            : this(string.Empty)
        {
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


        public global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandContext ToTip()
        {
            var context = new global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandContext(this.WorkspaceRoot)
            {
                // ItemIds and ContainerId are set only after construction, so either may still be
                // null here; a null value is passed through without conversion.
                ItemIds = this.ItemIds == null ?
                                null :
                                this.ItemIds.Select(i => i.ToTip()).ToArray(),
                ContainerId = this.ContainerId == null ?
                                   null :
                                   this.ContainerId.ToTip(),
                ParentWindowHandle = this.ParentWindowHandle,
                AllowGUICommands = this.AllowGUICommands,
                IsTreeviewRequest = this.IsTreeviewRequest
            };

            return context;
        }
    }
}
