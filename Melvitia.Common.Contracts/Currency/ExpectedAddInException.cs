using System;

namespace Melvitia.Common.Contracts.Currency;

/// <summary>
/// An add-in failure that the add-in reported as expected: the exception it logged carried the
/// "ExpectedException.*" properties that an add-in's expected exceptions add.
/// </summary>
[Serializable]
public class ExpectedAddInException<T> : AddInException<T>
{
    private const string ExpectedPropertyPrefix = "ExpectedException.";

    public ExpectedAddInException(T addInHost, string addInName, Guid addInId, Exception innerException)
        : base(addInHost, addInName, addInId, false, false, innerException)
    {
    }

    /// <summary>
    /// True when the exception's data holds a key that starts with "ExpectedException.".
    /// </summary>
    public static bool IsExpectedException(Exception ex)
    {
        if (ex == null)
        {
            return false;
        }

        foreach (var key in ex.Data.Keys)
        {
            if (key is string name && name.StartsWith(ExpectedPropertyPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
}
