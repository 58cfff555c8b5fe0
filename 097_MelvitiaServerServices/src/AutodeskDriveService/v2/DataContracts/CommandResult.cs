namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes the result of running a command for the service contract.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class CommandResult
    {
        /// <summary>
        /// Default result: success and no full reload, with all item arrays left null.
        /// </summary>
        public CommandResult()
        {
            this.IsFullReloadRequired = false;
            this.Status = CommandStatus.Success;
        }

        /// <summary>
        /// A null source leaves every property at its default: null arrays, false reload and the
        /// default enum value, which is not necessarily Success, because this constructor does not
        /// set Status.
        /// </summary>
        public CommandResult(vtip.CommandResult source)
        {
            if (source == null)
                return;

            // Each array is null when the source array is null. Any null element inside an array
            // throws, because the Item constructor rejects null.
            this.ItemsCreated = source.ItemsCreated?.Select(i => new Item(i)).ToArray();
            this.ItemsUpdated = source.ItemsUpdated?.Select(i => new Item(i)).ToArray();
            this.ItemsDeleted = source.ItemsDeleted?.Select(i => new Item(i)).ToArray();
            this.ItemsRequiringRefresh = source.ItemsRequiringRefresh?.Select(i => new Item(i)).ToArray();
            this.IsFullReloadRequired = source.IsFullReloadRequired;
            this.Status = source.Status.ToEnum<CommandStatus>();
        }

        /// <summary>
        /// List of items that were created as a result of running the command.
        /// </summary>
        [DataMember]
        public Item[] ItemsCreated { get; internal set; }

        /// <summary>
        /// List of items that were updated as a result of running the command.
        /// </summary>
        [DataMember]
        public Item[] ItemsUpdated { get; internal set; }

        /// <summary>
        /// List of items that were deleted as a result of running the command.
        /// </summary>
        [DataMember]
        public Item[] ItemsDeleted { get; internal set; }

        /// <summary>
        /// List of items that the UI should refresh as a result of running the command.
        /// </summary>
        [DataMember]
        public Item[] ItemsRequiringRefresh { get; internal set; }

        /// <summary>
        /// True if the client should ignore all other provided information and reload the metadata of all present items
        /// </summary>
        [DataMember]
        public bool IsFullReloadRequired { get; internal set; }

        /// <summary>
        /// Enum dictating if the command executed successfully and how the client should proceed.
        /// </summary>
        [DataMember]
        public CommandStatus Status { get; internal set; }
    }
}
