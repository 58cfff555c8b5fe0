/*
 * Exposes whether it is active and an event carrying logged startup information.
 */
using System;
using static AdpUtils;

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface IMC3
    {
        event Action<AdpUtils.StartupInformation> StartupInformationLogged;
        bool IsActive { get; }
    }
}
