/*
 * Holds the context for running a command: target item ids, a container id, a parent window
 * handle, the workspace root and two flags. ToTip turns it into a vtip.CommandContext. Only
 * WorkspaceRoot goes through the vtip constructor; the other members are assigned on the new
 * object afterwards.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Provides the necessary context for a command that is being run for the service contract
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class CommandContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandContext"/> class
        /// </summary>
        public CommandContext(string workspaceRoot)
        {
            this.WorkspaceRoot = workspaceRoot;
        }

        /// <summary>
        /// Uses an empty string, not null, as the workspace root.
        /// </summary>
        public CommandContext()
            : this(string.Empty)
        {
        }

        public vtip.CommandContext ToTip()
        {
            vtip.CommandContext context = new vtip.CommandContext(this.WorkspaceRoot);
            // A null ItemIds or ContainerId stays null instead of throwing, and an empty ItemIds
            // array becomes an empty array. Each id is converted through its own ToTip.
            context.ItemIds = this.ItemIds?.Select(i => i.ToTip()).ToArray();
            context.ContainerId = this.ContainerId?.ToTip();
            // The handle and both flags are copied as they are, with no checks here.
            context.ParentWindowHandle = this.ParentWindowHandle;
            context.AllowGUICommands = this.AllowGUICommands;
            context.IsTreeviewRequest = this.IsTreeviewRequest;

            return context;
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
