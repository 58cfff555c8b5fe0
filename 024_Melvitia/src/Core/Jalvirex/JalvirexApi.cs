/*
 * Forwards every IJalvirexApi member, including initialization and cancellation, to whatever
 * instance the injected utilities object exposes at the moment of the call, so callers can keep
 * one object across service restarts.
 */
using Autodesk.Extensions;
using JALVIREX.Client.SDK;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Service.Contracts;
using JALVIREX.Service.Initializer;
using System.Threading.Tasks;

namespace Melvitia.Core.Jalvirex;

/// <summary>
/// Thin pass-through that looks up JalvirexUtilities.JalvirexApi on every access, so it follows start and
/// shutdown.
/// </summary>
internal sealed class JalvirexApi : IJalvirexApi
{
    public JalvirexApi(IJalvirexUtilities jalvirexUtilities)
    {
        Check.IsNotNull(jalvirexUtilities, nameof(jalvirexUtilities));

        _jalvirexUtilites = jalvirexUtilities;
    }

    /// <summary>
    /// With JalvirexUtilities behind it, any access before StartServiceAsync has run or after
    /// StopServiceAsync has finished throws InvalidOperationException rather than reaching a
    /// stopped instance.
    /// </summary>
    private IJalvirexApi Api => _jalvirexUtilites.JalvirexApi;

    /// <inheritdoc />
    IJalvirexFileReferenceApi IJalvirexApi.FileReferenceApi => Api.FileReferenceApi;

    /// <inheritdoc />
    IJalvirexFilePropertyApi IJalvirexApi.FilePropertyApi => Api.FilePropertyApi;

    /// <inheritdoc />
    IJalvirexConfigurationApi IJalvirexApi.ConfigurationApi => Api.ConfigurationApi;

    /// <inheritdoc />
    IJalvirexFrameworkApi IJalvirexApi.FrameworkApi => Api.FrameworkApi;

    /// <inheritdoc />
    Task IJalvirexApi.InitializeAsync(CoreInitSettings coreInitSettings) => Api.InitializeAsync(coreInitSettings);

    /// <inheritdoc />
    OperationCancellationResult IJalvirexApi.CancelOperation(OperationCancellationToken token) => Api.CancelOperation(token);

    private readonly IJalvirexUtilities _jalvirexUtilites;
}
