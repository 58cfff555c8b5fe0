/*
 * Carries the v7 wire form of the context a command runs in: selected item ids, an optional
 * container, a parent window handle, the workspace root and two flags. ToTip rebuilds the internal
 * vtip.CommandContext and converts each ItemId and the container through their own ToTip methods.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class CommandContext
    {
        public CommandContext(string workspaceRoot)
        {
            this.WorkspaceRoot = workspaceRoot;

            // Starts as an empty array, so when nothing is selected ToTip can project ItemIds
            // without a null check.
            this.ItemIds = Array.Empty<ItemId>();
        }

        public CommandContext()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// ContainerId may be null; the null-conditional call then passes null on instead of
        /// throwing.
        /// </summary>
        public vtip.CommandContext ToTip()
        {
            return new vtip.CommandContext(this.WorkspaceRoot)
            {
                ItemIds = this.ItemIds.Select(i => i.ToTip()).ToArray(),
                ContainerId = this.ContainerId?.ToTip(),
                ParentWindowHandle = this.ParentWindowHandle,
                AllowGUICommands = this.AllowGUICommands,
                IsTreeviewRequest = this.IsTreeviewRequest
            };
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
