/*
 * Defines the data contracts that the desktop connector service serializes under
 * Constants.Namespace: commands with nested child commands, the context a command runs in, a
 * command's result, and data source instances with their capabilities. Only members marked
 * DataMember cross the wire. Properties mostly have private or internal setters and are filled by
 * chained constructors. Internal constructors build the types from host-view commands, mounted
 * drives or core providers. The DataContractSerializer does not run constructors when reading, so
 * defaults set in them apply only to objects built in code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Autodesk.Extensions;
using Melvitia.Server.Core.Providers;
using Melvitia.Common.Utilities;
using Autodesk.Common.IO;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    #region DataModel

    [DataContract(Namespace = Constants.Namespace)]
    public class Command
    {
        /// <summary>
        /// Shortcut for a command that is not checked, cannot be replayed and does not start a
        /// group.
        /// </summary>
        public Command(string id, string displayName, byte[] image, bool isDefaultCommand) : this(id, displayName, image, isDefaultCommand, false, false, false) { }

        /// <summary>
        /// Every other constructor chains here. It marks the command enabled, modal and with a user
        /// interface, and leaves ChildCommands null, so a command without children has null rather
        /// than an empty sequence.
        /// </summary>
        public Command(string id, string displayName, byte[] image, bool isDefaultCommand, bool isChecked, bool canBeReplayed, bool isBeginningOfGroup = false)
        {
            Id = id;
            DisplayName = displayName;
            Image = image;
            IsBeginningOfGroup = isBeginningOfGroup;
            IsEnabled = true; //will be handled
            IsChecked = isChecked;
            ChildCommands = null;
            CanBeReplayed = canBeReplayed;
            IsDefaultCommand = isDefaultCommand;
            IsModal = true; // we only support all Modal commands.. at this moment.
            HasUserInterface = true;
        }

        /// <summary>
        /// Same defaults as the four-argument shortcut, with child commands attached.
        /// </summary>
        public Command(string id, string displayName, byte[] image, IEnumerable<Command> childCommands, bool isDefaultCommand)
            : this(id, displayName, image, childCommands, isDefaultCommand, false, false, false)
        { }

        /// <summary>
        /// The chained constructor first sets ChildCommands to null; this body then replaces it
        /// with the given children.
        /// </summary>
        public Command(string id, string displayName, byte[] image, IEnumerable<Command> childCommands, bool isDefaultCommand, bool isChecked, bool canBeReplayed, bool isBeginningOfGroup = false)
            : this(id, displayName, image, isDefaultCommand, isChecked, canBeReplayed, isBeginningOfGroup)
        {
            ChildCommands = childCommands;
        }

        /// <summary>
        /// Create a new command for transfer, based on information contained in the provided command.
        /// </summary>
        internal Command(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Command command, IEnumerable<Command> childCommands)
            : this(command.Id, command.DisplayName, command.Image, childCommands, command.IsDefaultCommand, command.IsChecked, command.CanBeReplayed)
        {
            // IsModal and HasUserInterface are recomputed from the host command's type, overriding
            // the true values set by the base constructor. For example, ModalBusinessLogic gives
            // modal without UI, ModelessWithUserInterface gives UI without modal, and any type not
            // named here gives false for both. IsBeginningOfGroup is not carried over and stays
            // false.
            var commandType = command.CommandType;
            IsModal = commandType == CommandType.ModalBusinessLogic || commandType == CommandType.ModalWithUserInterface;
            HasUserInterface = commandType == CommandType.ModalWithUserInterface || commandType == CommandType.ModelessWithUserInterface;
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
        public bool IsModal { get; set; }
        [DataMember]
        public bool HasUserInterface { get; set; }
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

    [DataContract(Namespace = Constants.Namespace)]
    public class CommandContext
    {
        /// <summary>
        /// A context deserialized on the receiving side skips this constructor. Because
        /// ProgressStyle carries no DataMember, it then holds the enum's default value rather than
        /// Normal.
        /// </summary>
        public CommandContext(string workspaceRoot)
        {
            WorkspaceRoot = workspaceRoot;
            ProgressStyle = ProgressStyle.Normal;
        }
        /// <summary>
        /// Uses an empty workspace root rather than null.
        /// </summary>
        public CommandContext() : this(String.Empty)
        {
        }

        [DataMember]
        public ItemId[] ItemIds { get; set; }
        [DataMember]
        public ItemId ContainerId { get; set; }
        [DataMember]
        public IntPtr ParentWindowHandle { get; set; }
        [DataMember]
        public string WorkspaceRoot { get; set; }
        [DataMember]
        public bool AllowGUICommands { get; set; }
        [DataMember]
        public bool IsTreeviewRequest { get; set; }
        /// <summary>
        /// ProgressStyle and RetrieveShellCommands are not data members, so they are neither sent
        /// nor received and live only in the process that sets them.
        /// </summary>
        public ProgressStyle ProgressStyle { get; set; }
        public bool RetrieveShellCommands { get; set; }
    }

    [DataContract(Namespace = Constants.Namespace)]
    public class CommandResult
    {
        /// <summary>
        /// A fresh result reports success with no changes. Every item array is empty rather than
        /// null, so callers can iterate them without checks, and neither refresh flag is set.
        /// </summary>
        public CommandResult()
        {
            IsFullReloadRequired = false;
            RefreshItemsRecursively = false;

            ItemsCreated = Array.Empty<Item>();
            ItemsUpdated = Array.Empty<Item>();
            ItemsDeleted = Array.Empty<Item>();
            ItemsRequiringRefresh = Array.Empty<Item>();
            Status = CommandStatus.Success;
        }

        /// <summary>
        /// The setters are internal, so only code in this assembly fills in a result.
        /// </summary>
        [DataMember]
        public Item[] ItemsCreated { get; internal set; }

        [DataMember]
        public Item[] ItemsUpdated { get; internal set; }

        [DataMember]
        public Item[] ItemsDeleted { get; internal set; }

        [DataMember]
        public Item[] ItemsRequiringRefresh { get; internal set; }

        [DataMember]
        public bool RefreshItemsRecursively { get; internal set; }

        [DataMember]
        public bool IsFullReloadRequired { get; internal set; }

        [DataMember]
        public CommandStatus Status { get; internal set; }
    }

    [DataContract(Namespace = Constants.Namespace)]
    public sealed class DataSourceInstance
    {
        /// <summary>
        /// Leaves Capabilites null; only the drive and provider constructors set it.
        /// </summary>
        public DataSourceInstance(Guid id, string dataSourceType, string name, byte[] icon, Item rootItem, string workspaceLocation)
        {
            Id = id;
            DataSourceType = dataSourceType;
            Name = name;
            Icon = icon;
            Root = rootItem;
            WorkspaceLocation = workspaceLocation;
        }

        /// <summary>
        /// An instance built from a mounted drive has no icon and reports both locking and smart
        /// sync as supported.
        /// </summary>
        private DataSourceInstance(IMountedDrive drive)
            : this(drive.Settings.Id, drive.Settings.DriveType, drive.Settings.Name, null, CreateRootFolderItem(drive), drive.GetWorkspaceLocation())
        {
            Capabilites = new DataSourceCapabilites(true, true);
        }

        /// <summary>
        /// Checks drive with IsNotNull before the private constructor reads drive.Settings.
        /// </summary>
        public static DataSourceInstance Create(IMountedDrive drive)
        {
            drive.IsNotNull(nameof(drive));
            return new DataSourceInstance(drive);
        }

        /// <summary>
        /// The root item is the drive's folder itself: empty relative path, shell path at the
        /// workspace location, a container that is in the cache and not on the server, stamped with
        /// the current local time.
        /// </summary>
        private static Item CreateRootFolderItem(IMountedDrive drive)
        {
            return new Item(
                dataSourceId: drive.Settings.Id,
                relativePath: String.Empty,
                shellPath: drive.Settings.WorkspaceLocation,
                name: drive.Settings.Name,
                isContainer: true,
                lastModifiedDate: DateTime.Now,
                isInCache: true,
                isOnServer: false);
        }

        /// <summary>
        /// Icon content is taken only when the provider has an icon, and WorkspaceLocation is null
        /// when the provider has no workspace. Capabilities come from the provider, with smart sync
        /// left off.
        /// </summary>
        internal DataSourceInstance(ICoreProvider instance) : this(
            id: instance.Id,
            dataSourceType: instance.DataSourceType,
            name: instance.Name,
            icon: instance.Icon == null ? null : instance.Icon.Content,
            rootItem: DesktopConnectorService.ShellItemFromCoreItem(instance, instance.Root),
            workspaceLocation: instance.Workspace?.Root.Id
        )
        {
            Capabilites = new DataSourceCapabilites(instance.Capabilities);
        }
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public byte[] Icon { get; private set; }
        [DataMember]
        public string DataSourceType { get; private set; }
        [DataMember]
        public Guid Id { get; private set; }
        [DataMember]
        public Item Root { get; private set; }
        [DataMember]
        public string WorkspaceLocation { get; private set; }

        [DataMember]
        public DataSourceCapabilites Capabilites { get; private set; }
    }
    /// <summary>
    /// Read dotnet docs if you intend to change this class as constructor needs to be called to initialize the fields.
    /// https://docs.microsoft.com/en-us/dotnet/framework/wcf/feature-details/how-to-handle-version-tolerance-in-serialization
    /// </summary>
    [DataContract(Namespace = Constants.Namespace)]
    public sealed class DataSourceCapabilites
    {
        /// <summary>
        /// Copies only Locking from the provider's capabilities; IsSmartSyncEnabled comes from
        /// cloudFileApi and is false unless requested.
        /// </summary>
        internal DataSourceCapabilites(DataSourceCapabilities capabilities, bool cloudFileApi = false)
        {
            Locking = capabilities.Locking;
            IsSmartSyncEnabled = cloudFileApi;
        }

        /// <summary>
        /// With no arguments this reports locking on and smart sync off.
        /// </summary>
        internal DataSourceCapabilites(bool supportsLocking = true, bool cloudFileApi = false)
        {
            Locking = supportsLocking;
            IsSmartSyncEnabled = cloudFileApi;
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports check-in/check-out.
        /// </summary>
        /// <value> <c>true</c> if this instance supports lock and unlock; otherwise, <c>false</c>. </value>
        [DataMember]
        public bool Locking { get; private set; }
        /// <summary>
        /// Added to convey that the source is using the cloud file API.
        /// </summary>
        [DataMember]
        public bool IsSmartSyncEnabled { get; private set; }
    }
    #endregion
}
