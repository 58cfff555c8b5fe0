/*
 * Nullable page size and page number that a request type can carry.
 */
namespace Autodesk.A360.Client.Entities
{
    public interface IPageable
    {
        int? PageSize { get; set; }
        int? PageNum { get; set; }
    }
}
