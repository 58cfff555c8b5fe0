/*
 * Carries a list of public file paths and a private data string across the v2 service contract.
 * ToTip hands both values to the constructor of a new vtip.ClipboardDataObject.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class ClipboardDataObject
    {
        /// <summary>
        /// Stores the caller's list reference as given, with no copy and no null checks, so later
        /// changes to that list show through PublicFilePaths.
        /// </summary>
        public ClipboardDataObject(IList<string> publicFilePaths, string privateData)
        {
            this.PublicFilePaths = publicFilePaths;
            this.PrivateData = privateData;
        }

        [DataMember]
        public IList<string> PublicFilePaths { get; private set; }

        [DataMember]
        public string PrivateData { get; private set; }

        public vtip.ClipboardDataObject ToTip()
        {
            return new Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ClipboardDataObject(this.PublicFilePaths, this.PrivateData);
        }
    }
}
