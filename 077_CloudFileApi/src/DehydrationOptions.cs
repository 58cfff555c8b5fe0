/*
 * Mutable options holder whose single CheckOffline flag defaults to false.
 */
namespace CloudFileApi
{
    public class DehydrationOptions
    {
        public bool CheckOffline { get; set; }
    }
}
