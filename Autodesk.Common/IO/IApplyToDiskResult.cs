namespace Autodesk.Common.IO;

/// <summary>The outcome of applying one remote change to the local disk.</summary>
public interface IApplyToDiskResult
{
    bool Success { get; }
}
