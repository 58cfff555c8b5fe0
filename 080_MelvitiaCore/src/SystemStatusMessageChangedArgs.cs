/*
 * Event data carrying a status message for one drive type; both values are required, and a null
 * one throws ArgumentNullException.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    public sealed class SystemStatusMessageChangedArgs : ISystemStatusMessageChangedArgs
    {
        public string DriveType { get; }

        public string Message { get; }

        public SystemStatusMessageChangedArgs(string driveType, string message)
        {
            DriveType = driveType ?? throw new ArgumentNullException(nameof(driveType));
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }
    }
}
