/*
 * A legacy-routed command whose visibility depends on the CER.Test.Enabled app setting. It is
 * hidden when the setting is missing, empty or "false" in any casing, and shown for every other
 * value. Naming, enabling and running stay with LegacyCommand.
 */
using System;

using Melvitia.Common.Utilities.Configuration;

namespace Melvitia.Applications.Tray.Commands
{
    internal class CerTestLegacyCommand : LegacyCommand
    {
        public CerTestLegacyCommand(CommandId id, string legacyId, string name, ILegacyCommandRouter legacyRouter)
            : base(id, legacyId, name, legacyRouter)
        {
        }

        public override bool IsVisible()
        {
            string isCerTestModeEnabled = ExeConfigurationManager.GetAppSetting("CER.Test.Enabled");

            if (string.IsNullOrEmpty(isCerTestModeEnabled) ||
                isCerTestModeEnabled.Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }
    }
}
