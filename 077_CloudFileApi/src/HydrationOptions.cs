/*
 * Options with a single CheckPinnedStatus flag, which is false by default.
 */
namespace CloudFileApi
{
    public class HydrationOptions
    {
        public bool CheckPinnedStatus { get; set; }
    }
}
