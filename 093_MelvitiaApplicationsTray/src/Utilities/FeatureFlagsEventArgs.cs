/*
 * Immutable event data carrying a feature flag's key, its value and a status string.
 */
using System;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class FeatureFlagsEventArgs : EventArgs
    {
        public string Key { get; }

        public string Value { get; }

        public string Status { get; }

        public FeatureFlagsEventArgs(string key, string value, string status)
        {
            Key = key;
            Value = value;
            Status = status;
        }
    }
}
