/*
 * Event data for whether the system is transitioning, plus an optional tooltip that stays null
 * when none is given.
 */
using System;

namespace Melvitia.Server.Core.Service
{
    public class SystemTransitionEventArgs : EventArgs
    {
        public bool IsTransitioning { get; private set; }
        public string Tooltip { get; private set; }

        public SystemTransitionEventArgs(bool isTransitioning, string tooltip = null)
        {
            IsTransitioning = isTransitioning;
            Tooltip = tooltip;
        }
    }
}
