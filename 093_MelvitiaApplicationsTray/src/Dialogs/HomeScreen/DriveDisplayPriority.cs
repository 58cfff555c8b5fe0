/*
 * Maps drive type names to a display rank where a smaller number is shown first; lookups ignore
 * letter case, and unknown types are logged and ranked last.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.Logging;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    internal sealed class DriveDisplayPriority : IDriveDisplayPriority
    {
        private readonly static Dictionary<string, int> _priorityMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "Autodesk.DataSourceType.BIMDocs", 1 },
            { "Autodesk.DataSourceType.Fusion", 2 },
            { "Autodesk.DataSourceType.Drive", 3 },
        };

        private readonly ILogger _logger;

        public DriveDisplayPriority(ILogger logger)
        {
            _logger = logger.CreateContextLogger(["DriveDisplayPriority"], null);
        }

        public int GetPriority(string driveType)
        {
            if (_priorityMap.TryGetValue(driveType, out var priority))
                return priority;

            _logger.Log(LogType.Warning, "Unknown drive type '{DriveType}' encountered in GetPriority, assigning lowest priority", driveType);
            // int.MaxValue sorts an unknown type after every mapped one, so priorities 1, 3 and an
            // unknown type order as 1, 3, MaxValue.
            return int.MaxValue;
        }
    }
}
