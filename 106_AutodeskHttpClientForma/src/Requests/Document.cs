using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Requests
{
    /// <summary>
    /// Read-only document data of the move request; attributes are kept as given.
    /// </summary>
    public class Document
    {
        public string Urn { get; }
        public string Name { get; }
        public IEnumerable<DocumentAttribute> Attributes { get; }

        public Document(string urn, string name, IEnumerable<DocumentAttribute> attributes)
        {
            Urn = urn;
            Name = name;
            Attributes = attributes;
        }
    }
}
