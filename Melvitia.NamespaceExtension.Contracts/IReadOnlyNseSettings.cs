using System;

namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>The user's namespace extension settings, read side.</summary>
    public interface IReadOnlyNseSettings
    {
        bool ShowFullProperties { get; }

        event EventHandler<EventArgs> SettingsUpdated;
    }
}
