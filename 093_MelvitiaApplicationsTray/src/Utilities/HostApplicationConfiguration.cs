/*
 * Reads the process start type once, at construction, from command-line arguments of the form
 * "StartType:<name>". The value defaults to Manual when no argument matches or parses.
 */
using Autodesk.Extensions;
using Melvitia.Server.Core;
using System;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class HostApplicationConfiguration : IHostApplicationConfiguration
    {        
        public HostApplicationConfiguration()
        {
            StartType = GetStartTypefromCommandLineArg();
        }

        public StartType StartType { get; }

        private static StartType GetStartTypefromCommandLineArg()
        {
            StartType startType = StartType.Manual;

            var args = Environment.GetCommandLineArgs();
            if (args != null)
            {
                var starTypeToken = "StartType:";
                // Every argument is scanned, so when several match, the last one that parses wins.
                for (var i = 0; i < args.Length; i++)
                {
                    var arg = args[i];
                    if (arg.StartsWith(starTypeToken, StringComparison.OrdinalIgnoreCase))
                    {
                        var startTypeText = arg.Substring(starTypeToken.Length);
                        // Both the prefix and the enum name are matched case-insensitively, so
                        // "starttype:manual" sets Manual. Empty or unparsable text leaves the
                        // earlier value.
                        if (!string.IsNullOrWhiteSpace(startTypeText) && System.Enum.TryParse(startTypeText, true, out StartType parsedType))
                        {
                            startType = parsedType;
                        }
                    }
                }
            }
            return startType;
        }
    }
}
