/*
 * Holds one option: whether references that cannot be found are still included.
 */
namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    interface IDataSetGathererSettings
    {
        bool ShouldIncludeMissingReferences { get; }
    }
}
