namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class Command
    {
        /// <summary>
        /// The id and display name must not be null. New commands start enabled, modal, with user
        /// interface, not the start of a group and with no child commands, so a caller sets these
        /// after construction when they should differ.
        /// </summary>
        public Command(string id, string displayName, byte[] image, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
        {
            Check.IsNotNull(id, "id");
            Check.IsNotNull(displayName, "displayName");

            this.Id = id;
            this.DisplayName = displayName;
            this.Image = image;
            this.IsBeginningOfGroup = false;
            this.IsEnabled = true;
            this.IsChecked = isChecked;
            // Starts with an empty sequence so that ToTip can always enumerate child commands
            // without a null check.
            this.ChildCommands = Enumerable.Empty<Command>();
            this.CanBeReplayed = canBeReplayed;
            this.IsDefaultCommand = isDefaultCommand;
            this.IsModal = true;
            this.HasUserInterface = true;
        }

        public Command(string id, string displayName, byte[] image, IEnumerable<Command> childCommands, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
        : this(id, displayName, image, isDefaultCommand, isChecked, canBeReplayed)
        {
            // Rejects null here even though the ChildCommands setter would swap null for an empty
            // sequence, so passing null to this overload is treated as a caller error.
            Check.IsNotNull(childCommands, "childCommands");

            this.ChildCommands = childCommands;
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

        /// <summary>
        /// Converts the whole child command tree by recursion. The Select is lazy, so child
        /// commands are converted only when the core model enumerates them, and a cycle in the tree
        /// would never end.
        /// </summary>
        public vtip.Command ToTip()
        {
            return new vtip.Command(
                this.Id,
                this.DisplayName,
                this.Image,
                this.ChildCommands.Select(c => c.ToTip()),
                this.IsDefaultCommand,
                this.IsChecked,
                this.CanBeReplayed,
                false)
            {
                // These four flags are not constructor parameters of the core command, so they are
                // copied through the initializer to keep values set after construction.
                IsEnabled = this.IsEnabled,
                HasUserInterface = this.HasUserInterface,
                IsModal = this.IsModal,
                IsBeginningOfGroup = this.IsBeginningOfGroup
            };
        }

        /// <summary>
        /// Plugin provided identifier for the command.
        /// </summary>
        [DataMember]
        public string Id { get; private set; }

        /// <summary>
        /// Display text for the command.
        /// </summary>
        [DataMember]
        public string DisplayName { get; private set; }

        /// <summary>
        /// Small image for the command (16x16 or 24x24 in ICO format).
        /// </summary>
        [DataMember]
        public byte[] Image { get; private set; }

        /// <summary>
        /// Determines whether or not a separator line is shown above this command on a command listing.
        /// </summary>
        [DataMember]
        public bool IsBeginningOfGroup { get; set; }

        /// <summary>
        /// Determines whether or not this command is enabled for display.
        /// </summary>
        [DataMember]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Determines whether or not a command is checked.
        /// </summary>
        [DataMember]
        public bool IsChecked { get; set; }

        /// <summary>
        /// Determines whether or not the command is blocking.
        /// </summary>
        [DataMember]
        public bool IsModal { get; private set; }

        /// <summary>
        /// Determines whether or not the plugin shows UI and thus needs to be brought to the foreground in Windows, etc.
        /// </summary>
        [DataMember]
        public bool HasUserInterface { get; private set; }

        /// <summary>
        /// Sub-commands of this command.
        /// </summary>
        private IEnumerable<Command> _childCommands;

        /// <summary>
        /// Gets or sets sub-commands of this command.
        /// </summary>
        [DataMember]
        public IEnumerable<Command> ChildCommands
        {
            // The serializer can bypass the constructor and leave the field null, so the getter
            // falls back to an empty sequence and readers never see null.
            get => this._childCommands ?? Enumerable.Empty<Command>();

            // Null is stored as an empty sequence, so assigning null clears the child commands.
            set => this._childCommands = value ?? Enumerable.Empty<Command>();
        }

        /// <summary>
        /// Determines whether or not the command can be replayed i.e. stored in the replay file generated by the
        /// ReplayAgent. Only commands which do not bring up UI dialog boxes can be replayed using the screen replay agent.
        /// </summary>
        /// <value>
        /// Whether or not the command can be replayed.
        /// </value>
        [DataMember]
        public bool CanBeReplayed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the command is the default command in a command list.
        /// </summary>
        /// <value>
        /// Whether or not the command is the default.
        /// </value>
        [DataMember]
        public bool IsDefaultCommand { get; set; }

        /// <summary>
        /// Human readable representation (used for debugging).
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
