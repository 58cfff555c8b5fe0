using System.Runtime.Serialization;
using System.Linq;

using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
/// <summary>
/// Return value for all user commands.
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class CommandResult
{
    public CommandResult()
    {
        IsFullReloadRequired = false;
        Status = CommandStatus.Success;
    }

    /// <summary>
    /// A null source gives a successful result with no item lists and no full reload, the same as
    /// the parameterless constructor.
    /// </summary>
    public CommandResult(vtip.CommandResult source) : this()
    {
        if (source == null)
            return;

        // Each list converts on its own; a null list stays null, and an Item built from a null
        // entry throws ArgumentNullException.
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

    /// <summary>
    /// List of items that may require refreshing in the UI.
    /// </summary>
    [DataMember]
    public Item[] ItemsRequiringRefresh { get; internal set; }

    /// <summary>
    /// Set to true if command output could have any arbitrary effect on the file system.
    /// </summary>
    [DataMember]
    public bool IsFullReloadRequired { get; internal set; } = false;

    [DataMember]
    public CommandStatus Status { get; internal set; } = CommandStatus.Success;
}

}
