/*
 * Turns a naming standard rule configuration into a format string.
 */
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public interface IRuleFormatBuilder
    {
        string BuildFormatFromNamingStandard(NamingStandardRuleConfiguration namingStandardConfiguration);
    }
}
