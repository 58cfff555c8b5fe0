using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Requests
{
    /// <summary>
    /// Only the shape of the serialized rename body, written in camelCase.
    /// </summary>
    internal sealed record RenameDocumentWithAttributesBody(string VersionedUrn, string Name, string Description, IEnumerable<DocumentAttribute> Attributes);
}
