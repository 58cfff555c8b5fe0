using Autodesk.Extensions;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// An entity of the WIP service that has its own urn.
    /// </summary>
    public class Node
    {
        public Urn Urn { get; set; }
    }
}
