namespace Melvitia.Common.Contracts.Interfaces;

public interface ISessionAuthenticationTracker
{
    bool HasObservedAuthenticatedUserInThisSession { get; }

    void MarkAuthenticationObserved();
}
