/*
 * Supplies one setting: the batch size for process-viewable API calls.
 */
namespace Melvitia.Core.Drive.Menus
{
    internal interface IProcessViewableSettings
    {
        int ProcessViewableApiBatchSize { get; }
    }
}
