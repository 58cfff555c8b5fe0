namespace Autodesk.Common;

/// <summary>Something known by a name.</summary>
public interface INamedObject
{
    string Name { get; }
}
