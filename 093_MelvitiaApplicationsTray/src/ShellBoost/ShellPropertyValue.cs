/*
 * Read-only wrapper that exposes a service property value to the shell. It forwards the definition
 * id, raw value and display value on each read, and it rejects a null source.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Applications.Tray.ShellBoost
{
    internal class ShellPropertyValue : IShellPropertyValue
    {
        private readonly PropertyValue _sourcePropertyValue;

        public ShellPropertyValue(PropertyValue sourcePropertyValue)
        {
            Check.IsNotNull(sourcePropertyValue, nameof(sourcePropertyValue));
            _sourcePropertyValue = sourcePropertyValue;
        }

        public string PropertyDefinitionId => _sourcePropertyValue.PropertyDefinitionId;
        public object Value => _sourcePropertyValue.Value;
        public object DisplayValue => _sourcePropertyValue.DisplayValue;
    }
}
