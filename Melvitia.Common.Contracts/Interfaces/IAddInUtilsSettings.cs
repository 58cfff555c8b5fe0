using System;
using System.AddIn.Hosting;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>How add-in processes are created and started.</summary>
public interface IAddInUtilsSettings
{
    Platform AddInPlatform { get; }

    /// <summary>The start-up timeout; null keeps the platform's default.</summary>
    TimeSpan? AddInStartupTimeout { get; }

    int AddInStartupRetries { get; }
}
