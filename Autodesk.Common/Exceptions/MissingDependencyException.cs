using System;
using System.Runtime.Serialization;

namespace Autodesk.Common.Exceptions;

/// <summary>A value that the code depends on (a service, a setting, a result) is missing.</summary>
[Serializable]
public class MissingDependencyException : Exception
{
    public MissingDependencyException(string message)
        : base(message)
    {
    }

    public MissingDependencyException(string dependencyName, string? methodName)
        : base(methodName == null ? $"'{dependencyName}' is missing." : $"'{dependencyName}' is missing in {methodName}.")
    {
        DependencyName = dependencyName;
        MethodName = methodName;
    }

    protected MissingDependencyException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    public string? DependencyName { get; }

    public string? MethodName { get; }
}
