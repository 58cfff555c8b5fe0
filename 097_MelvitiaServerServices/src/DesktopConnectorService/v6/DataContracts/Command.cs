/*
 * Describes a menu-style command sent over the contract: an id, a display name, an image, several
 * flags and an optional tree of child commands. A command is built directly through the two public
 * constructors, which chain to the first one for their defaults, or by copying a vtip Command
 * recursively. ToTip converts the whole tree back the same way, so a command tree can cross the
 * boundary in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class Command
    {
        /// <summary>
        /// Sets the defaults the other constructors rely on: not a group start, enabled, modal,
        /// with a user interface and without children. The copy constructor overrides
        /// IsBeginningOfGroup, IsEnabled, IsModal and HasUserInterface afterwards.
        /// </summary>
        public Command(string id,
                       string displayName,
                       byte[] image,
                       bool isDefaultCommand,
                       bool isChecked = false,
                       bool canBeReplayed = false)
        {
            this.Id = id;
            this.DisplayName = displayName;
            this.Image = image;
            this.IsBeginningOfGroup = false;
            this.IsEnabled = true;
            this.IsChecked = isChecked;
            this.ChildCommands = null;
            this.CanBeReplayed = canBeReplayed;
            this.IsDefaultCommand = isDefaultCommand;
            this.IsModal = true;
            this.HasUserInterface = true;
        }

        public Command(string id,
                       string displayName,
                       byte[] image,
                       IEnumerable<Command> childCommands,
                       bool isDefaultCommand,
                       bool isChecked = false,
                       bool canBeReplayed = false)
            : this(id,
                    displayName,
                    image,
                    isDefaultCommand,
                    isChecked,
                    canBeReplayed)
        {
            // This runs after the chained constructor has set ChildCommands to null, so a null
            // argument here still leaves the command without children.
            this.ChildCommands = childCommands;
        }

        /// <summary>
        /// Copies a command of the internal service, with its child commands.
        /// </summary>
        internal Command(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command source)
            : this(source.Id, source.DisplayName, source.Image, source.ChildCommands?.Select(c => new Command(c)).ToList(), source.IsDefaultCommand, source.IsChecked, source.CanBeReplayed)
        {
            // The chained constructor resets these four flags to its defaults, so they are copied
            // from the source only after it runs. The children were already converted by passing
            // each vtip child through this constructor and collecting them with ToList, and a null
            // child list stays null.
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

        /// <summary>
        /// Null for a leaf command; ToTip checks for null before mapping the children.
        /// </summary>
        [DataMember]
        public IEnumerable<Command> ChildCommands { get; private set; }

        [DataMember]
        public bool CanBeReplayed { get; set; }

        [DataMember]
        public bool IsDefaultCommand { get; set; }

        public override string ToString()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Children are mapped with a deferred Select, so each child's ToTip runs only when the
        /// vtip side enumerates the sequence, and a null child list stays null. The eighth
        /// constructor argument is always false, and the four flags the constructor does not take
        /// are set in the initializer.
        /// </summary>
        public global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command ToTip()
        {
            return new global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command(Id,
                                                                DisplayName,
                                                                Image,
                                                                ChildCommands != null ? ChildCommands.Select(c => c.ToTip()) : null,
                                                                IsDefaultCommand,
                                                                IsChecked,
                                                                CanBeReplayed,
                                                                false)
            {
                IsEnabled = this.IsEnabled,
                HasUserInterface = this.HasUserInterface,
                IsModal = this.IsModal,
                IsBeginningOfGroup = this.IsBeginningOfGroup,
            };
        }
    }
}
