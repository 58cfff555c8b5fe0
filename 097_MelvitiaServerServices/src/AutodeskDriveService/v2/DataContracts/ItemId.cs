namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A globally unique id that uniquely identifies a item.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    public sealed class ItemId
    {
        /// <summary>
        /// Internal so that outside the assembly ids come only from the internal id type.
        /// </summary>
        internal ItemId(string data)
        {
            this.Data = data;
        }

        /// <summary>
        /// Throws on a null source, so Item conversion also fails if the source item has a null Id.
        /// </summary>
        public ItemId(vtip.ItemId source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            this.Data = source.Data;
        }

        /// <summary>
        /// Gets an opaque data array full of info for properly identifying an item.
        /// </summary>
        [DataMember]
        public string Data { get; private set; }

        /// <summary>
        /// Data travels as opaque text; it is never parsed here.
        /// </summary>
        public vtip.ItemId ToTip()
        {
            return new vtip.ItemId(this.Data);
        }
    }
}
