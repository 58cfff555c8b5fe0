/*
 * Describes a menu command for the desktop connector, possibly with nested child commands, and
 * converts it to and from the internal command type. The short constructor fixes defaults for the
 * flags it does not take, and the child-command constructor chains to it. The copying constructor
 * chains to the child one, then overwrites four flags from the source. ToTip walks the tree the
 * other way, converting each child with its own ToTip.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using TipCommand = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class Command
    {
        public Command(string id, string displayName, byte[] image, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
        {
            // Defaults are: not the start of a group, enabled, no children, modal, with user
            // interface; so new Command("a", "A", null, false) yields IsEnabled true and
            // ChildCommands null.
            Id = id;
            DisplayName = displayName;
            Image = image;
            IsBeginningOfGroup = false;
            IsEnabled = true;
            IsChecked = isChecked;
            ChildCommands = null;
            CanBeReplayed = canBeReplayed;
            IsDefaultCommand = isDefaultCommand;
            IsModal = true;
            HasUserInterface = true;
        }

        public Command(string id, string displayName, byte[] image, IEnumerable<Command> childCommands, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
            : this(id, displayName, image, isDefaultCommand, isChecked, canBeReplayed)
        {
            // Runs after the chained constructor has set ChildCommands to null, so this assignment
            // wins; a null childCommands leaves it null.
            ChildCommands = childCommands;
        }

        /// <summary>
        /// Copies a command of the internal service, with its child commands.
        /// </summary>
        internal Command(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command source)
            : this(source.Id, source.DisplayName, source.Image, source.ChildCommands?.Select(c => new Command(c)).ToList(), source.IsDefaultCommand, source.IsChecked, source.CanBeReplayed)
        {
            // The chained constructors reset these four flags to their defaults, so they are
            // copied from the source afterwards.
            IsBeginningOfGroup = source.IsBeginningOfGroup;
            IsEnabled = source.IsEnabled;
            IsModal = source.IsModal;
            HasUserInterface = source.HasUserInterface;
        }

        public TipCommand ToTip()
        {
            // The child list is passed as an unevaluated Select, so each child's ToTip runs when
            // the internal command enumerates it; the four flags the constructor does not take are
            // set through the initializer.
            return new TipCommand(Id, DisplayName, Image, ChildCommands?.Select(c => c.ToTip()), IsDefaultCommand, IsChecked, CanBeReplayed, false)
            {
                IsEnabled = IsEnabled,
                HasUserInterface = HasUserInterface,
                IsModal = IsModal,
                IsBeginningOfGroup = IsBeginningOfGroup
            };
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

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
