/*
 * Raises SystemStatusMessageChanged synchronously for each status message; even without
 * subscribers the arguments are built, so null values still throw.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    public sealed class SystemStatusNotifier : ISystemStatusEvents, ISystemStatusSender
    {
        public event EventHandler<ISystemStatusMessageChangedArgs> SystemStatusMessageChanged;

        public void SetSystemStatusMessage(string driveType, string message)
        {
            var args = new SystemStatusMessageChangedArgs(driveType, message);
            this.SystemStatusMessageChanged?.Invoke(this, args);
        }
    }
}
