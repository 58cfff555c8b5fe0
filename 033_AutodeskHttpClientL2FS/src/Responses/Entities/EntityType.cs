/*
 * Classifies an asset as a file or a folder. Schemas.Assets.ToEntityType maps schema names onto
 * these values.
 */
namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public enum EntityType
    {
        File,
        Folder
    }
}
