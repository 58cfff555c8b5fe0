/*
 * Wraps an item identifier as a single opaque Data string for the v7 contract and converts it to
 * and from vtip.ItemId.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    public sealed class ItemId
    {
        /// <summary>
        /// Unlike the converting constructor, this one accepts any string, null included, without a
        /// check.
        /// </summary>
        internal ItemId(string data)
        {
            this.Data = data;
        }

        public ItemId(vtip.ItemId source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.Data = source.Data;
        }

        /// <summary>
        /// Creates a new vtip.ItemId from Data on each call.
        /// </summary>
        public vtip.ItemId ToTip()
        {
            return new vtip.ItemId(this.Data);
        }

        [DataMember]
        public string Data { get; private set; }
    }
}
