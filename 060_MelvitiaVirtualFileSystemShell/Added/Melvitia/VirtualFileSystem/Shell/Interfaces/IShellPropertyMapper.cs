using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsPropertySystem;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.VirtualFileSystem.Shell.Interfaces
{
    /// <summary>Maps the drive's property definitions to shell property descriptions.</summary>
    internal interface IShellPropertyMapper
    {
        IEnumerable<PropertyDefinition> FullPropertyDefinitions { get; }

        IEnumerable<PropertyDefinition> PropertyDefinitionsToMakeAvailable { get; }

        IEnumerable<PropertyDefinition> GetDefaultProperties();

        PropertyDescription GetApiDescription(PropertyDefinition shellDefinition);

        PropertyDefinition GetShellDefinition(PropertyDescription propertyDescription);
    }
}
