using System;

namespace Melvitia.Common.Utilities.Hardware;

public interface IIdleProviderSettings
{
    /// <summary>How long without user input counts as idle.</summary>
    TimeSpan IdleTimeThreshold { get; }

    bool IdleEnabled { get; }
}
