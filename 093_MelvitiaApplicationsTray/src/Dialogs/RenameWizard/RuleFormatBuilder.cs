/*
 * Turns a naming standard schema into a sample format string: each field becomes a placeholder,
 * and the schema delimiter joins the fields.
 */
using System.Linq;
using System.Text;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard;

internal class RuleFormatBuilder : IRuleFormatBuilder
{
    public string BuildFormatFromNamingStandard(NamingStandardRuleConfiguration namingStandardConfiguration)
    {
        var sb = new StringBuilder();
        for (var i = 0; i < namingStandardConfiguration.Schema.Fields.Count(); i++)
        {
            sb.Append(GetFormatForField(namingStandardConfiguration.Schema.Fields.ElementAt(i)));
            // The delimiter goes only between fields, so with delimiter '-' the fields XX and ##
            // give XX-## with nothing trailing.
            if (i < namingStandardConfiguration.Schema.Fields.Count() - 1)
            {
                sb.Append(namingStandardConfiguration.Schema.Delimiter);
            }
        }

        return sb.ToString();
    }

    private static string GetFormatForField(NameBlockRule field)
    {
        // Width falls back from MaxLength to Length to 1; a DIGIT field with only Length 3 gives
        // ###.
        var maxLength = field.MaxLength ?? field.Length ?? 1;
        // ENUM shows its first option code, or ??? when it has none; unknown types repeat ? over
        // the width.
        return field.Type switch
        {
            "STRING" => new string('X', maxLength),
            "TEXT" => new string('X', maxLength),
            "DIGIT" => new string('#', maxLength),
            "ENUM" => field.Options != null && field.Options.Any() ? field.Options[0].Code : "???",
            _ => new string('?', maxLength)
        };
    }
}
