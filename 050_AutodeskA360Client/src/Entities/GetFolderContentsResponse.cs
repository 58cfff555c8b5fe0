/*
 * Result of GetFolderContents: ApiDocument over FoldersAndItems, PageLinks, PersonsAndVersions.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderContentsResponse : ApiDocument<FoldersAndItems, PageLinks, PersonsAndVersions>
    {
    }
}
