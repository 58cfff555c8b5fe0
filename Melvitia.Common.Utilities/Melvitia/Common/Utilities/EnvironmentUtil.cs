using System;

namespace Melvitia.Common.Utilities;

/// <summary>
/// Reads environment variables: the process's own value first, then the user's, then the machine's.
/// </summary>
public static class EnvironmentUtil
{
    public static string? GetEnvironmentVariable(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException("A variable name is required.", nameof(name));
        }

        return Environment.GetEnvironmentVariable(name)
            ?? Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.User)
            ?? Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.Machine);
    }
}
