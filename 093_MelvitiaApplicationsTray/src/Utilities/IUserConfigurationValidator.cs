/*
 * Validates the user configuration and returns the result as a bool.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    internal interface IUserConfigurationValidator
    {
        bool Validate();
    }
}
