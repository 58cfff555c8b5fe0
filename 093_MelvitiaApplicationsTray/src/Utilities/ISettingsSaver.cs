/*
 * Saves settings and raises SaveSettingsFailure to report failures.
 */
using System;

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface ISettingsSaver
    {
        void Save();
        event Action SaveSettingsFailure;
    }
}
