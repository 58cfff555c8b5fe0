using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The outcome of checking or changing the workspace location, with a message for failures the result alone doesn't explain.</summary>
public sealed class WorkspaceLocationChangeResult
{
    public WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum result, string? genericErrorMessage = null)
    {
        WorkspaceLocationManagerResult = result;
        GenericErrorMessage = genericErrorMessage;
    }

    public WorkspaceLocationChangeResultEnum WorkspaceLocationManagerResult { get; }

    public string? GenericErrorMessage { get; }
}
