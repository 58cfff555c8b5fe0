using System;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The process environment behind an interface, so callers can be tested.</summary>
public interface IEnvironment
{
    /// <summary>Milliseconds since the system started, as Environment.TickCount.</summary>
    int TickCount { get; }

    string GetFolderPath(Environment.SpecialFolder folder);

    void Exit(int exitCode);
}
