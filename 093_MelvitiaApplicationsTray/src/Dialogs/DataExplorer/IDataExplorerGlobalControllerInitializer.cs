/*
 * Gives the data explorer's global controller its IMelvitiaServices through a single setter.
 */
using Melvitia.Server.Core.Service;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal interface IDataExplorerGlobalControllerInitializer
    {
        void SetMelvitiaServices(IMelvitiaServices melvitiaServices);
    }
}
