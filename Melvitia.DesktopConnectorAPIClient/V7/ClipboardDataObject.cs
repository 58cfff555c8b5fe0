using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>The dropped data: the local files' paths.</summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal sealed class ClipboardDataObject
    {
        public ClipboardDataObject(IEnumerable<string> publicFilePaths)
        {
            PublicFilePaths = publicFilePaths.ToList();
        }

        [DataMember]
        public IList<string> PublicFilePaths { get; private set; }

        [DataMember]
        public string? PrivateData { get; private set; }
    }
}
