/*
 * Holds the id and name of one entry in an item's path list.
 */
namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    internal class PathComponent
    {
        public PathComponent(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Name { get; }

        public string Id { get; }
    }
}
