using System;

namespace Melvitia.Common.Contracts.Currency;

/// <summary>
/// A failure inside an add-in, naming the add-in (its host object, name and id) and whether it was
/// an authentication failure or a cancel by the user.
/// </summary>
[Serializable]
public class AddInException<T> : Exception
{
    public AddInException(T addInHost, string addInName, Guid addInId, bool isAuthenticationError, bool isUserCancelled, Exception innerException)
        : this(addInHost, addInName, addInId, isAuthenticationError, isUserCancelled, innerException?.Message ?? string.Empty, innerException)
    {
    }

    public AddInException(T addInHost, string addInName, Guid addInId, bool isAuthenticationError, bool isUserCancelled, string message, Exception innerException)
        : base(message, innerException)
    {
        AddInHost = addInHost;
        AddInName = addInName;
        AddInId = addInId;
        IsAuthenticationError = isAuthenticationError;
        IsUserCancelled = isUserCancelled;
    }

    [field: NonSerialized]
    public T AddInHost { get; }

    public string AddInName { get; }

    public Guid AddInId { get; }

    public bool IsAuthenticationError { get; }

    public bool IsUserCancelled { get; }
}
