/*
 * Holds an Impersonation and the page URL to fetch, as public fields.
 */
namespace Autodesk.A360.Client.Entities
{
    public class NextPageRequest
    {
        public Impersonation Impersonation; 
        public string PageUrl;
    }
}
