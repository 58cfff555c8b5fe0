using System;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IReadOnlyShowHomeScreenOnJobFailureSettings
{
    bool Enabled { get; }

    event EventHandler<EventArgs>? SettingsUpdated;
}
