using System.Collections.Generic;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// The custom columns (properties) a drive shows in the shell.
    /// </summary>
    internal interface IReadOnlyCustomPropertyManager
    {
        IEnumerable<ShellPropertyDefinition> GetCustomPropertyDefinitions();
    }
}
