using System;

namespace Melvitia.Core
{
    /// <summary>
    /// Options for the ignore cache: an on/off flag and an automatic-removal time threshold.
    /// </summary>
    internal interface IWorkspaceActivityIgnoreCacheOptions
    {
        bool Enabled { get; }
        TimeSpan AutoRemovalTimeThreshold { get; }
    }
}
