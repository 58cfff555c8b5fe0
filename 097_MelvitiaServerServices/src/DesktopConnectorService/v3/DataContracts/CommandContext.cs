using System;
using System.Runtime.Serialization;
using System.Linq;
using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
/// <summary>
/// All commands support a common set of inputs (this type) and outputs (CommandResult)
/// User implementations may receive more specific argument types, such as PropertySettingsContext.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class CommandContext
{
    public CommandContext(string workspaceRoot)
    {
        WorkspaceRoot = workspaceRoot;
    }

    /// <summary>
    /// A context made without a root gets an empty string instead of null for WorkspaceRoot.
    /// </summary>
    public CommandContext() : this(string.Empty) {}

    /// <summary>
    /// Items selected in the explorer.
    /// Note, may allow more than one selection in the future.
    /// </summary>
    [DataMember]
    public ItemId[] ItemIds { get; internal set; }

    /// <summary>
    /// If the command is executed in the context of a folder, this is that folder. 
    /// Otherwise, null.
    /// </summary>
    [DataMember]
    public ItemId ContainerId { get; internal set; }

    /// <summary>
    /// The parent window HANDLE of the running command
    /// </summary>
    [DataMember]
    public IntPtr ParentWindowHandle { get; internal set; }

    /// <summary>
    /// Only the constructor sets this, so the root stays fixed for the life of the context.
    /// </summary>
    [DataMember]
    public string WorkspaceRoot { get; private set; }

    /// <summary>
    /// If true, then commands that you execute may display UI that requires the user's attention.
    /// If false, then the command must only interact with the server in an unatteneded way.
    /// For example:
    ///   - Explorer GetCommands(AllowGUICommands=false) should not make server requests that require login.
    /// </summary>
    [DataMember]
    public bool AllowGUICommands { get; internal set; }

    /// <summary>
    /// Used to determine if the selected item is shown in a "tree" UI, which has special
    /// implications on what commands are available.
    /// </summary>
    [DataMember]
    public bool IsTreeviewRequest { get; internal set; }

    /// <summary>
    /// Every field is copied; a null ItemIds or ContainerId stays null instead of turning into an
    /// empty array or an id.
    /// </summary>
    public vtip.CommandContext ToTip()
    {
        var context = new vtip.CommandContext(WorkspaceRoot)
        {
            ItemIds = ItemIds?.Select(i => i.ToTip()).ToArray(),
            ContainerId = ContainerId?.ToTip(),
            ParentWindowHandle = ParentWindowHandle,
            AllowGUICommands = AllowGUICommands,
            IsTreeviewRequest = IsTreeviewRequest
        };
        return context;
    }
}

}
