/*
 * A list entry: a value string paired with its description.
 */
namespace Autodesk.HttpClient.Forma.Responses;

public sealed record ListItemDto(string Value, string Description);
