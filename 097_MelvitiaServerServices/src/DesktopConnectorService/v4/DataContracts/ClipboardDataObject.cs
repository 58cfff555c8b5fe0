/*
 * Carries clipboard contents across the v4 service boundary as a list of public file paths plus
 * one private data string, and converts itself to the tip ClipboardDataObject with the same two
 * values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using tip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts
{
    [DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v4")]
    class ClipboardDataObject
    {
        public ClipboardDataObject(IList<string> publicFilePaths, string privateData)
        {
            this.PublicFilePaths = publicFilePaths;
            this.PrivateData = privateData;
        }

        /// <summary>
        /// Hands the list itself to the tip constructor; this method makes no copy of it.
        /// </summary>
        public tip::ClipboardDataObject ToTip()
        {
            return new tip::ClipboardDataObject(this.PublicFilePaths, this.PrivateData);
        }

        [DataMember]
        public IList<string> PublicFilePaths { get; private set; }

        [DataMember]
        public string PrivateData { get; private set; }
    }
}
