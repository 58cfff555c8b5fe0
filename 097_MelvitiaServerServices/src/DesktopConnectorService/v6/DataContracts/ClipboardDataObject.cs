/*
 * Carries clipboard content across the service boundary as a list of public file paths plus one
 * private data string. ToTip turns it into the vtip ClipboardDataObject, so the internal service
 * receives the same two values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v6")]
    internal class ClipboardDataObject
    {
        public ClipboardDataObject(IList<string> publicFilePaths, string privateData)
        {
            this.PublicFilePaths = publicFilePaths;
            this.PrivateData = privateData;
        }

        [DataMember]
        public IList<string> PublicFilePaths { get; private set; }

        [DataMember]
        public string PrivateData { get; private set; }


        /// <summary>
        /// Hands both values to the vtip constructor as they are, with no conversion of the paths
        /// or the data.
        /// </summary>
        public global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ClipboardDataObject ToTip()
        {
            return new global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ClipboardDataObject(this.PublicFilePaths,
                                                                                   this.PrivateData);
        }
    }
}
