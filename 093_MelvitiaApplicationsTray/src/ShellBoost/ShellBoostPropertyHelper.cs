/*
 * Looks up a Windows property description by its system name and returns the human-readable
 * display name, or null when no description is found.
 */
using Melvitia.Common.Contracts.Interfaces;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.Applications.Tray.ShellBoost
{
    class ShellBoostPropertyHelper : IPropertyHelper
    {
        public string GetPropertyDisplayNameFromSystemName(string propertyDefinitionId)
        {
            // The null-conditional turns a missing description into a null result instead of an
            // exception.
            return PropertySystem.GetPropertyDescription(propertyDefinitionId, false)?.DisplayName;
        }
    }
}
