namespace Melvitia.Server.Services.DesktopConnectorService.v7.DataContracts
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Autodesk.Extensions;

    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


    /// <summary>
    /// Exists only for backwards compatibility with <c>DesktopConnectorService.v7.asmx</c>.
    /// </summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal class ClipboardDataObject
    {
        /// <summary>
        /// Stores the list reference as given, with no copy and no null check, so later changes by
        /// the caller show through and a null list serializes as null.
        /// </summary>
        public ClipboardDataObject(IList<string> publicFilePaths, string privateData)
        {
            this.PublicFilePaths = publicFilePaths;
            this.PrivateData = privateData;
        }

        /// <summary>
        /// Passes the same list reference to the core model rather than a copy.
        /// </summary>
        public vtip.ClipboardDataObject ToTip()
        {
            return new vtip.ClipboardDataObject(this.PublicFilePaths, this.PrivateData);
        }

        /// <summary>
        /// A list of paths on the FS to be copied to public storage with ASPECIAL or the most recent extension (if not yet released).
        /// </summary>
        [DataMember]
        public IList<string> PublicFilePaths { get; private set; }

        /// <summary>
        /// A data blob to be copied to private storage with _SPECIAL or the most recent extension (if not yet released).
        /// </summary>
        [DataMember]
        public string PrivateData { get; private set; }
    }
}
