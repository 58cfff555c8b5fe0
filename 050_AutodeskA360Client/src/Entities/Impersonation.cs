/*
 * Caller identity that the response helpers send as X-User-Id, plus a two-legged flag.
 */
namespace Autodesk.A360.Client.Entities
{
    public class Impersonation
    {
        public string UserId { get; set; }

        public bool Use2LeggedAuth { get; set; }
    }
}
