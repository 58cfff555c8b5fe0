namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>Marks a failure caused by an access token the service refused (invalid, empty or expired).</summary>
public interface IInvalidTokenException
{
}
