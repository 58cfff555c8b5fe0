/*
 * Flag that tells the scanning tracker mediator whether scanning is used.
 */
namespace Melvitia.Core
{
    internal interface IPathsRequiringScanningTrackerToSyncManagerMediatorSettings
    {
        bool UseScanning { get; }
    }
}
