/*
 * Shared base class for the commands that open drive items online or copy their links.
 */
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Melvitia.Connector.ADrive
{
    internal abstract class ViewOnlineCopyLinkBase : Command
    {
        protected ViewOnlineCopyLinkBase(string id, string displayName)
            : base(id, displayName)
        {
        }
    }
}
