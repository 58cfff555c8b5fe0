/*
 * Carries the child count of a deserialized folder, stored without checks.
 */
namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    internal class FolderPropertiesComponent
    {
        public FolderPropertiesComponent(int childCount)
        {
            ChildCount = childCount;
        }

        public int ChildCount { get; }
    }
}
