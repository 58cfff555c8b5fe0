namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    using System.Collections.Generic;
    using Commands = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

    /// <summary>
    /// Represents a specific command used by the context menu.
    /// </summary>
    public class Command
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Command"/> class.
        /// </summary>
        /// <param name="id">The specific identifer for this command. This will be passed with events to uniquely reference the action taken by the end user.</param>
        /// <param name="displayName">The value to display in the context menu. Include any keyboard accelerators in the test using the ampersand character, '&amp;', as defined by MenuItem.</param>
        public Command(string id, string displayName) : this(id, displayName, null, false, true, false, false, false, CommandType.ModalWithUserInterface, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Command"/> class.
        /// </summary>
        /// <param name="id">The specific identifer for this command. This will be passed with events to uniquely reference the action taken by the end user.</param>
        /// <param name="displayName">The value to display in the context menu. Include any keyboard accelerators in the test using the ampersand character, '&amp;', as defined by MenuItem.</param>
        /// <param name="image">An array of bytes for the image of the command.</param>
        public Command(string id, string displayName, byte[] image) : this(id, displayName, image, false, true, false, false, false, CommandType.ModalWithUserInterface, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Command"/> class.
        /// </summary>
        /// <param name="id">The specific identifer for this command. This will be passed with events to uniquely reference the action taken by the end user.</param>
        /// <param name="displayName">The value to display in the context menu. Include any keyboard accelerators in the test using the ampersand character, '&amp;', as defined by MenuItem.</param>
        /// <param name="childCommands">An <see cref="IEnumerable{Command}"/> of child commands for this command.</param>
        public Command(string id, string displayName, IEnumerable<Command> childCommands) : this(id, displayName, null, false, true, false, false, false, CommandType.ModalWithUserInterface, childCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Command"/> class.
        /// </summary>
        /// <param name="id">The specific identifer for this command. This will be passed with events to uniquely reference the action taken by the end user.</param>
        /// <param name="displayName">The value to display in the context menu. Include any keyboard accelerators in the test using the ampersand character, '&amp;', as defined by MenuItem.</param>
        /// <param name="image">An array of bytes for the image of the command.</param>
        /// <param name="isBeginningOfGroup">Indicates whether this is beginning of a group that needs a separator.</param>
        /// <param name="isEnabled">Indicates whether this command can be enabled in the context menu.</param>
        /// <param name="isChecked">Indicates whether this command is checked.</param>
        /// <param name="canBeReplayed">Indicates whether this command's action can be repeated.</param>
        /// <param name="isDefaultCommand">Indicates whether this command is a default command.</param>
        /// <param name="commandType">Indicates the type of action this command will take.</param>
        /// <param name="childCommands">An <see cref="IEnumerable{Command}"/> of child commands for this command.</param>
        public Command(
            string id,
            string displayName,
            byte[] image,
            bool isBeginningOfGroup,
            bool isEnabled,
            bool isChecked,
            bool canBeReplayed,
            bool isDefaultCommand,
            CommandType commandType,
            IEnumerable<Command> childCommands)
        {
            // All values are stored exactly as given. The shorter constructors default to enabled,
            // not checked, not grouped, not replayable, not default, and ModalWithUserInterface.
            this.Id = id;
            this.DisplayName = displayName;
            this.Image = image;
            this.IsBeginningOfGroup = isBeginningOfGroup;
            this.IsEnabled = isEnabled;
            this.IsChecked = isChecked;
            this.CanBeReplayed = canBeReplayed;
            this.IsDefaultCommand = isDefaultCommand;
            this.CommandType = commandType;
            // The child sequence is stored without copying. It is first enumerated when the
            // command is converted, so later changes to it are visible then.
            this.ChildCommands = childCommands;
        }

        internal Command(Commands.Command command)
            : this(command.Id, command.DisplayName, null, command.IsBeginningOfGroup, command.IsEnabled, command.IsChecked,
                  command.CanBeReplayed, command.IsDefaultCommand, (CommandType)command.CommandType, command.ChildCommands?.ToAPI())
        {
            this.OriginalImage = command.Image;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a specific identifier for this command. This will be passed with events to uniquely reference the action taken by the end user.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the value to display in the context menu. Include any keyboard accelerators in the test using the ampersand character, '&amp;', as defined by MenuItem.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a byte array representing the image this command is serialized.
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the beginning of a new group and requires a separator.
        /// </summary>
        /// <value>
        /// <c>true</c> if the item is the beginning of a new group; otherwise, <c>false</c>.
        /// </value>
        public bool IsBeginningOfGroup { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is checked; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the command can be reevaluated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can be replayed; otherwise, <c>false</c>.
        /// </value>
        public bool CanBeReplayed { get; set; }

        /// <summary>
        /// Gets or sets the type of action this command will take: <see cref="CommandType.ModalWithUserInterface"/> starts a process with a "busy" indicator.
        /// </summary>
        /// <value>
        /// The command type.
        /// </value>
        public CommandType CommandType { get; set; }

        /// <summary>
        /// Gets or sets the child commands.
        /// </summary>
        /// <value>
        /// The child commands.
        /// </value>
        public IEnumerable<Command> ChildCommands { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this command can be a default header menu item. Only one default command can be used in the menu.
        /// </summary>
        public bool IsDefaultCommand { get; set; }
        #endregion

        #region Internal methods

        /// <summary>
        /// To the CommandSerializable object.
        /// </summary>
        /// <returns>Returns the CommandSerializable object.</returns>
        internal Commands.Command ToProviderViews()
        {
            // OriginalImage is the fallback image. A non-null Image always takes precedence over
            // it.
            byte[] imageData = this.OriginalImage;
            // An Image set to null does not clear the picture. It falls back to OriginalImage
            // instead.
            if(this.Image != null)
            {
                imageData = this.Image;
            }

            // Child commands are converted recursively through the sequence overload. Null
            // children stay null rather than becoming an empty array.
            return new Commands.Command(
                this.Id,
                this.DisplayName,
                imageData,
                this.IsBeginningOfGroup,
                this.IsEnabled,
                this.IsChecked,
                this.CanBeReplayed,
                this.IsDefaultCommand,
                (Commands.CommandType)this.CommandType,
                this.ChildCommands?.ToProviderViews());
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Resource contains the original image.
        /// </summary>
        private readonly byte[] OriginalImage;

        #endregion
    }
}
