using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsPropertySystem;
using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Maps the host application's item properties to Windows properties.
    /// </summary>
    public interface IShellPropertyMapper
    {
        IEnumerable<IShellPropertyDefinition> PropertyDefinitions { get; }

        IEnumerable<IShellPropertyDefinition> TooltipPropertyDefinitions { get; }

        IEnumerable<IShellPropertyDefinition> DetailsPanelPropertyDefinitions { get; }

        PropertyDescription GetApiDescription(IShellPropertyDefinition shellDefinition);

        IShellPropertyDefinition GetShellDefinition(PropertyDescription propertyDescription);
    }
}
