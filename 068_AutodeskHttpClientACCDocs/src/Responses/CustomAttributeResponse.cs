/*
 * Mutable model of one custom attribute on a document version, exposed through
 * ICustomAttributeResponse.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

public sealed class CustomAttributeResponse : ICustomAttributeResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Value { get; set; }
    public bool IsSystem { get; set; }
    public string LocalId { get; set; }
}
