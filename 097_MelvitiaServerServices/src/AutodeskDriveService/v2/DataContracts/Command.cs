/*
 * Describes a command, with optional nested child commands, as exchanged over the v2 service
 * contract, and converts it in both directions with vtip.Command. The basic constructor fills in
 * defaults. The child-command constructor chains to it and then attaches the children. The
 * internal copy constructor wraps each source child recursively and then restores four flags that
 * the public constructors cannot take. ToTip walks the same tree back toward the vtip side.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class Command
    {
        /// <summary>
        /// New commands start enabled, modal, with a user interface, not beginning a group and with
        /// no children. IsModal and HasUserInterface have private setters, so only the copy
        /// constructor can change them from true.
        /// </summary>
        public Command(string id, string displayName, byte[] image, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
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

        /// <summary>
        /// The chained constructor first sets ChildCommands to null and this line replaces it;
        /// passing null keeps it null.
        /// </summary>
        public Command(string id, string displayName, byte[] image, IEnumerable<Command> childCommands, bool isDefaultCommand, bool isChecked = false, bool canBeReplayed = false)
            : this(id, displayName, image, isDefaultCommand, isChecked, canBeReplayed)
        {
            this.ChildCommands = childCommands;
        }

        /// <summary>
        /// Copies a command of the internal service, with its child commands.
        /// </summary>
        internal Command(global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command source)
            : this(source.Id, source.DisplayName, source.Image, source.ChildCommands?.Select(c => new Command(c)).ToList(), source.IsDefaultCommand, source.IsChecked, source.CanBeReplayed)
        {
            // These flags are copied after the chained call because the constructors it reaches
            // take no parameters for them. Without this, a copied command would fall back to
            // enabled, modal, with a user interface and not beginning a group.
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

        public vtip.Command ToTip()
        {
            // Conversion is recursive, and a null ChildCommands stays null. The Select is not
            // materialized here, so each child's ToTip runs only when the resulting sequence is
            // enumerated.
            return new vtip.Command(this.Id, this.DisplayName, this.Image,
                this.ChildCommands?.Select(c => c.ToTip()), this.IsDefaultCommand, this.IsChecked,
                this.CanBeReplayed, false)
            {
                // Assigned after construction so the result carries this instance's four flags
                // rather than whatever values the vtip constructor left.
                IsEnabled = this.IsEnabled,
                HasUserInterface = this.HasUserInterface,
                IsModal = this.IsModal,
                IsBeginningOfGroup = this.IsBeginningOfGroup,
            };
        }

        /// <summary>
        /// Returns DisplayName, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
