/*
 * Describes a menu-style command for the v4 contract, possibly with nested child commands, and
 * converts it both ways with the tip Command. The simpler constructor fills display defaults:
 * enabled, modal, with a user interface, not starting a group, and no children. The child-taking
 * constructor chains to it and then sets ChildCommands. The internal copy constructor chains again
 * and then overwrites the four flags the public constructors fix. Conversion recurses through the
 * child tree in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class Command
    {
        /// <summary>
        /// IsEnabled, IsModal and HasUserInterface start true, IsBeginningOfGroup starts false and
        /// ChildCommands starts null; callers change the flags with public setters afterwards.
        /// </summary>
        public Command(string id, string displayName, byte[] image, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed=false)
        {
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

        public Command(string id, string displayName, byte[] image, IEnumerable<Command> childCommands, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed=false) 
            : this(id, displayName, image, isDefaultCommand, isChecked, canBeReplayed)
        {
            ChildCommands = childCommands;
        }

        /// <summary>
        /// Copies a command of the internal service, with its child commands.
        /// </summary>
        internal Command(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command source)
            : this(source.Id, source.DisplayName, source.Image, source.ChildCommands?.Select(c => new Command(c)).ToList(), source.IsDefaultCommand, source.IsChecked, source.CanBeReplayed)
        {
            // These lines run after the chained constructor, so the source values replace its
            // defaults; only this constructor gives IsModal and HasUserInterface values other than
            // true. The source's children were already converted eagerly and recursively into a
            // List, and a null child list stays null.
            IsBeginningOfGroup = source.IsBeginningOfGroup;
            IsEnabled = source.IsEnabled;
            IsModal = source.IsModal;
            HasUserInterface = source.HasUserInterface;
        }

        public tip::Command ToTip()
        {
            // ChildCommands?.Select is deferred, so each child's ToTip runs only when the
            // resulting sequence is enumerated, and runs again on every enumeration; null children
            // are passed as null.
            return new tip::Command(
                Id, DisplayName, Image,
                ChildCommands?.Select(c => c.ToTip()),
                IsDefaultCommand, IsChecked, CanBeReplayed, false)
                {
                    IsEnabled = IsEnabled,
                    HasUserInterface = HasUserInterface,
                    IsModal = IsModal,
                    IsBeginningOfGroup = IsBeginningOfGroup,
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

        /// <summary>
        /// Returns null when DisplayName is null.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
