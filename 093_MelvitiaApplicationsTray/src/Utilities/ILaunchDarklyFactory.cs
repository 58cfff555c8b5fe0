/*
 * Creates LaunchDarkly clients and machine-level evaluation contexts.
 */
using LaunchDarkly.Sdk;

namespace Melvitia.Applications.Tray.Utilities;

internal interface ILaunchDarklyFactory
{
    ILdClient CreateClient();

    Context CreateMachineContext();
}
