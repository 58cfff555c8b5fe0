/*
 * Forwards subscription registration and unregistration to an IEngineSubscriptionRegistration
 * supplied later through RegisterCloudFileServices. Because the class implements that interface
 * itself, callers can hold it before the real target exists, but every forwarding call throws
 * until the target is set.
 */
using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.VirtualFileSystem.CloudFileApi;

/// <inheritdoc cref="ICloudFileApiServices"/>
internal class CloudFileApiServices : ICloudFileApiServicesRegistar, IEngineSubscriptionRegistration
{
    private IEngineSubscriptionRegistration? _engineSubscriptionRegistration;

    /// <summary>
    /// Resolved on every call. While the field is still null, it throws with a message naming
    /// RegisterCloudFileServices.
    /// </summary>
    private IEngineSubscriptionRegistration EngineSubscriptionRegistration =>
        _engineSubscriptionRegistration.GetNonNullOrThrowWithCustomMessage(
            nameof(_engineSubscriptionRegistration),
            $"{nameof(EngineSubscriptionRegistration)} used prior to calling {nameof(RegisterCloudFileServices)}",
            nameof(EngineSubscriptionRegistration));

    /// <summary>
    /// MemberNotNull tells nullable analysis the field is set once this returns. Calling it again
    /// replaces the target for all later forwards.
    /// </summary>
    [MemberNotNull(nameof(_engineSubscriptionRegistration))]
    public void RegisterCloudFileServices(IEngineSubscriptionRegistration engineSubscriptionRegistration)
    {
        _engineSubscriptionRegistration = engineSubscriptionRegistration;
    }

    /// <inheritdoc cref="IEngineSubscriptionRegistration.RegisterSubscription(FileSystemPath)"/>
    public void RegisterSubscription(FileSystemPath path)
    {
        EngineSubscriptionRegistration.RegisterSubscription(path);
    }

    /// <inheritdoc cref="IEngineSubscriptionRegistration.UnregisterSubscription"/>
    public void UnregisterSubscription(FileSystemPath path)
    {
        EngineSubscriptionRegistration.UnregisterSubscription(path);
    }
}
