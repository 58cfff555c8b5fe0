namespace Autodesk.Common.IO;

/// <summary>A pair of a source and where it maps to (for paths, "*" as the source stands for any source).</summary>
public class Mapping<TSource, TDestination>
{
    public Mapping(TSource source, TDestination destination)
    {
        Source = source;
        Destination = destination;
    }

    public TSource Source { get; }

    public TDestination Destination { get; }
}
