/*
 * Mirrors a menu command, with optional nested child commands, as a serializable v3 contract and
 * converts it to and from the internal vtip command. The short constructor sets the defaults. The
 * child-command constructor chains to it and then sets the children. The vtip constructor chains
 * to that one, mapping each child recursively, and then overwrites four flags from the source.
 * ToTip walks the same tree the other way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
internal class Command
{
    public Command(string id, string displayName, byte[] image, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
    {
        Id = id;
        DisplayName = displayName;
        Image = image;
        // Defaults are not a group start, enabled, modal and with UI; the vtip constructor
        // replaces these four afterwards, so its assignments must stay after the chained call.
        IsBeginningOfGroup = false;
        IsEnabled = true;
        IsChecked = isChecked;
        ChildCommands = null;
        CanBeReplayed = canBeReplayed;
        IsDefaultCommand = isDefaultCommand;
        IsModal = true;
        HasUserInterface = true;
    }

    /// <summary>
    /// Creates a command with child items.
    /// Child commands define the menu structure.
    /// </summary>
    public Command(string id, string displayName, byte[] image, IEnumerable<Command> childCommands, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
        :this(id, displayName, image, isDefaultCommand, isChecked, canBeReplayed)
    {
        // Runs after the chained constructor and replaces the null it set; a null argument leaves
        // the command without children.
        ChildCommands = childCommands;
    }

    /// <summary>
    /// Copies a command of the internal service, with its child commands.
    /// </summary>
    internal Command(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command source)
        : this(source.Id, source.DisplayName, source.Image, source.ChildCommands?.Select(c => new Command(c)).ToList(), source.IsDefaultCommand, source.IsChecked, source.CanBeReplayed)
    {
        IsBeginningOfGroup = source.IsBeginningOfGroup;
        IsEnabled = source.IsEnabled;
        IsModal = source.IsModal;
        HasUserInterface = source.HasUserInterface;
    }

    [DataMember]
    public string Id { get; private set; }
    [DataMember]
    public string DisplayName { get; private set; }
    [DataMember]
    public byte[] Image { get; private set; }
    [DataMember]
    public bool IsBeginningOfGroup { get; set; }
    [DataMember]
    public bool IsEnabled { get; set; }
    [DataMember]
    public bool IsChecked { get; set; }
    [DataMember]
    public bool IsModal { get; private set; }
    [DataMember]
    public bool HasUserInterface { get; private set; }
    [DataMember]
    public IEnumerable<Command> ChildCommands { get; private set; }
    [DataMember]
    public bool CanBeReplayed { get; set; }
    [DataMember]
    public bool IsDefaultCommand { get; set; }

    public override string ToString() => DisplayName;

    /// <summary>
    /// Children are mapped lazily through Select, so each child's ToTip runs whenever the resulting
    /// sequence is enumerated; the four flags the vtip constructor does not take are set in the
    /// initializer.
    /// </summary>
    public vtip.Command ToTip() => new vtip.Command(Id, DisplayName, Image, ChildCommands?.Select(c => c.ToTip()), IsDefaultCommand, IsChecked, CanBeReplayed)
    {
        IsEnabled = IsEnabled,
        HasUserInterface = HasUserInterface,
        IsModal = IsModal,
        IsBeginningOfGroup = IsBeginningOfGroup,
    };
}

}
