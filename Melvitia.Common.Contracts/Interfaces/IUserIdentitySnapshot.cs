namespace Melvitia.Common.Contracts.Interfaces;

public interface IUserIdentitySnapshot
{
    string? LastKnownUserId { get; }
}
