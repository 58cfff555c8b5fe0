/*
 * Carries clipboard contents across the service boundary as a list of file paths plus one string,
 * and ToTip hands both to the internal clipboard type of the same name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TipClipboardDataObject = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ClipboardDataObject;

namespace Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts
{
    [DataContract(Namespace = DesktopConnectorService.WebNamespaceUri)]
    internal class ClipboardDataObject
    {
        public ClipboardDataObject(IList<string> publicFilePaths, string privateData)
        {
            PublicFilePaths = publicFilePaths;
            PrivateData = privateData;
        }

        /// <summary>
        /// Passes the stored list reference and string on without checking either for null.
        /// </summary>
        public TipClipboardDataObject ToTip()
        {
            return new TipClipboardDataObject(PublicFilePaths, PrivateData);
        }

        [DataMember]
        public IList<string> PublicFilePaths { get; private set; }

        [DataMember]
        public string PrivateData { get; private set; }
    }
}
