using System;

namespace Autodesk.Common.IO;

/// <summary>A change that could not be applied to disk, with the reason.</summary>
public interface IApplyToDiskFailureResult : IApplyToDiskResult
{
    Exception Exception { get; }
}
