using System;

namespace Melvitia.Automation.Notifications
{
    /// <summary>A placeholder's hydration began or finished.</summary>
    public sealed class HydrationEventArgs : EventArgs
    {
        public HydrationEventArgs(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
