/*
 * Holds one immutable setting for data set gathering, whether missing references are included,
 * fixed at construction.
 */
namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal class DataSetGathererSettings : IDataSetGathererSettings
    {
        public DataSetGathererSettings(bool shouldIncludeMissingReferences)
        {
            ShouldIncludeMissingReferences = shouldIncludeMissingReferences;
        }

        public bool ShouldIncludeMissingReferences { get; }
    }
}
