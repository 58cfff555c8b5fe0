/*
 * Creates an IDataSetGatherer by combining its settings with a graph factory.
 */
using Melvitia.Applications.Tray.Dialogs.UploadWizard;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    interface IDataSetGathererFactory
    {
        IDataSetGatherer CreateGatherer(IDataSetGathererSettings dataSetGathererSettings, IGraphFactory graphFactory);
    }
}
