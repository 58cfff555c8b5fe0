namespace Autodesk.HttpClient.Forma.Responses;
/// <summary>
/// Common read-only fields shared by item responses; timestamps stay unparsed strings.
/// </summary>
public interface IResponse 
{
    string Urn {get;}
    string CreatedAt { get; }
    string CreatedByName {get;}
    string Name {get;}
    string UpdatedAt { get; }
    string UpdatedByName { get; }
    bool Hidden { get; }
}
