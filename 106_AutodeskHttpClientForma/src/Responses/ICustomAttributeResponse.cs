namespace Autodesk.HttpClient.Forma.Responses;

/// <summary>
/// Custom-attribute data read from responses. The ID is an int, matching DocumentAttribute.Id in
/// requests.
/// </summary>
public interface ICustomAttributeResponse
{
    /// <summary>
    /// The unique ID of the custom attribute.
    /// </summary>
    int Id { get; }

    /// <summary>
    /// The name of the custom attribute.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// The type of custom attribute. "SingleSelect", "MultiSelect", "Number", or "String".
    /// </summary>
    string Type { get; }

    /// <summary>
    /// Custom Attributes can have multiple attributes. To attribute attributes, they need to be separated by a period (e.g. USA.Toronto).
    /// </summary>
    string Value { get; }

    /// <summary>
    /// Determines whether it is a system custom attribute.
    /// </summary>
    bool IsSystem { get; }

    /// <summary>
    /// It is an id used in third party systems such as Enterprise Resource Planning (ERP), which integrates
    /// with custom attributes. You cannot provide a LocalID if the document will not pull its value(s) from a third
    /// system. Check the documentation for the ERP to understand how and why you should use the Local ID as you create documents.
    /// </summary>
    string LocalId { get; }
}
