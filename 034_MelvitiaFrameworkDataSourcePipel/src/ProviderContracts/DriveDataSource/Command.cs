using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for the supported commands on an item
    /// </summary>
    [Serializable]
    public struct Command
    {
        /// <summary>
        /// Constructor for Command.
        /// </summary>
        public Command(string id, string displayName, byte[] image, bool isBeginningOfGroup, bool isEnabled, bool isChecked, bool canBeReplayed, bool isDefaultCommand, CommandType commandType, Command[] childCommands)
            : this()
        {
            // The parameter order differs from the assignment order, so positional callers must
            // follow the parameter list.
            this.Id = id;
            this.DisplayName = displayName;
            this.Image = image;
            this.IsBeginningOfGroup = isBeginningOfGroup;
            this.IsEnabled = isEnabled;
            // ChildCommands nests commands to build submenus, and may be null for a leaf command.
            this.ChildCommands = childCommands;
            this.CommandType = commandType;
            this.IsChecked = isChecked;
            this.CanBeReplayed = canBeReplayed;
            this.IsDefaultCommand = isDefaultCommand;
        }

        /// <summary>
        /// Command id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Command display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Command image.
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// To denote if the command is the start of a logical grouping.
        /// </summary>
        public bool IsBeginningOfGroup { get; set; }
        
        /// <summary>
        /// To denote if the command should be enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// To denote if the command should be checked.
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// To denote if the command is a command that can be replayed.
        /// </summary>
        public bool CanBeReplayed { get; set; }

        /// <summary>
        /// The command type
        /// </summary>
        public CommandType CommandType { get; set; }

        /// <summary>
        /// Allow commands to have children to create sub menus.
        /// </summary>
        public Command[] ChildCommands { get; set; }

        /// <summary>
        /// A command can be set as a default command to be executed on a single click
        /// </summary>
        public bool IsDefaultCommand { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Command))
            {
                return false;
            }

            Command item = (Command)obj;
            // Commands are equal by Id alone, so display state, image and children are ignored,
            // and a null Id equals only another null Id.
            return string.Equals(this.Id, item.Id);
        }

        /// <summary>
        /// See <see cref="IEquatable{Command}.Equals(Command)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(Command item1, Command item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{Command}.Equals(Command)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(Command item1, Command item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The hash is the Id's hash, consistent with Equals.
            return this.Id == null ? 0 : this.Id.GetHashCode();
        }
    }
}
