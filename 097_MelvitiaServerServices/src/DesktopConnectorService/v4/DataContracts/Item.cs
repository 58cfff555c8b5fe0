/*
 * Represents v4 items and their ids, copying them field by field from and to the tip Item and
 * ItemId types. ItemId wraps one opaque string. Item holds location, name, container flag,
 * modification time, cache and server flags, and an ItemId. Converting from tip rejects a null
 * source with ArgumentNullException.
 */
using System;
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public sealed class ItemId
    {
        /// <summary>
        /// Internal, so only this assembly builds ids from raw strings; there is no null check, so
        /// Data may be null.
        /// </summary>
        internal ItemId(string data)
        {
            this.Data = data;
        }

        public ItemId(Core.Service.DesktopConnectorService.vtip.ItemId source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            this.Data = source.Data;
        }

        public tip::ItemId ToTip()
        {
            // Always creates a new tip ItemId, even when Data is null.
            return new Core.Service.DesktopConnectorService.vtip.ItemId(Data);
        }

        [DataMember]
        public string Data { get; private set; }
    }

    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    public sealed class Item
    {
        public tip::Item ToTip()
        {
            // Builds the tip Item from eight of the properties, in its constructor's order. A
            // default-constructed Item passes Guid.Empty, nulls, false and DateTime.MinValue.
            return new Core.Service.DesktopConnectorService.vtip.Item(
                DataSourceId, RelativePath, ShellPath, Name, IsContainer, LastModifiedDate, IsInCache, IsOnServer);
        }

        /// <summary>
        /// Leaves every property at its default value, so Id stays null.
        /// </summary>
        public Item()
        {

        }

        public Item(Core.Service.DesktopConnectorService.vtip.Item source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            this.DataSourceId = source.DataSourceId;
            this.RelativePath = source.RelativePath;
            this.ShellPath = source.ShellPath;
            this.Name = source.Name;
            this.IsContainer = source.IsContainer;
            this.LastModifiedDate = source.LastModifiedDate;
            this.IsInCache = source.IsInCache;
            this.IsOnServer = source.IsOnServer;
            this.Id = new ItemId(source.Id);
        }

        [DataMember]
        public ItemId Id { get; internal set; }

        [DataMember]
        public string ShellPath { get; internal set; }

        [DataMember]
        public string RelativePath { get; internal set; }

        [DataMember]
        public Guid DataSourceId { get; internal set; }

        [DataMember]
        public string Name { get; internal set; }

        [DataMember]
        public bool IsContainer { get; internal set; }

        [DataMember]
        public DateTime LastModifiedDate { get; internal set; }

        [DataMember]
        public bool IsInCache { get; internal set; }

        [DataMember]
        public bool IsOnServer { get; internal set; }
    }
}
