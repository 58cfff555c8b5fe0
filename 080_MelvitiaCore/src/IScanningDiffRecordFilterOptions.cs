/*
 * Single switch that turns scanning-based diff record filtering on or off.
 */
namespace Melvitia.Core
{
    internal interface IScanningDiffRecordFilterOptions
    {
        bool EnableFiltering { get; }
    }
}
