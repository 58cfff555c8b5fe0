/*
 * Converts the internal vtip.CommandResult into the v7 wire shape: four item lists plus a reload
 * flag and a status. The parameterless constructor sets the defaults that the converting
 * constructor falls back to.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class CommandResult
    {
        public CommandResult()
        {
            // Empty arrays rather than nulls, so a default result carries four empty lists.
            this.ItemsCreated = Array.Empty<Item>();
            this.ItemsUpdated = Array.Empty<Item>();
            this.ItemsDeleted = Array.Empty<Item>();
            this.ItemsRequiringRefresh = Array.Empty<Item>();

            this.IsFullReloadRequired = false;
            // A result built with no source, or from a null one, reports success and asks for no
            // reload.
            this.Status = CommandStatus.Success;
        }

        public CommandResult(vtip.CommandResult source)
        : this()
        {
            if (source == null)
            {
                // Returns with the defaults from the chained constructor: empty lists, no full
                // reload, Success.
                return;
            }

            // Each list is converted element by element through the Item constructor. A null list
            // becomes an empty array, but a null element inside a list makes Item throw
            // ArgumentNullException. For example, an ItemsCreated holding two items yields a
            // two-element Item array.
            this.ItemsCreated = source.ItemsCreated?.Select(i => new Item(i)).ToArray() ?? Array.Empty<Item>();
            this.ItemsUpdated = source.ItemsUpdated?.Select(i => new Item(i)).ToArray() ?? Array.Empty<Item>();
            this.ItemsDeleted = source.ItemsDeleted?.Select(i => new Item(i)).ToArray() ?? Array.Empty<Item>();
            this.ItemsRequiringRefresh = source.ItemsRequiringRefresh?.Select(i => new Item(i)).ToArray() ?? Array.Empty<Item>();

            this.IsFullReloadRequired = source.IsFullReloadRequired;
            this.Status = source.Status;
        }

        [DataMember]
        public Item[] ItemsCreated { get; internal set; }

        [DataMember]
        public Item[] ItemsUpdated { get; internal set; }

        [DataMember]
        public Item[] ItemsDeleted { get; internal set; }

        [DataMember]
        public Item[] ItemsRequiringRefresh { get; internal set; }

        [DataMember]
        public bool IsFullReloadRequired { get; internal set; }

        [DataMember]
        public CommandStatus Status { get; internal set; }
    }
}
