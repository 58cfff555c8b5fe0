/*
 * Adapts a UserInfo to the IHubPerson interface by reading its first and last name on each access.
 */
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common;

namespace Melvitia.Connector.ADrive
{
    internal class DriveHubPerson : IHubPerson
    {
        private readonly UserInfo _userInfo;

        public DriveHubPerson(UserInfo userInfo)
        {
            Check.IsNotNull(userInfo, "userInfo");
            _userInfo = userInfo;
        }

        public string FirstName => _userInfo.FirstName;

        public string LastName => _userInfo.LastName;
    }
}
