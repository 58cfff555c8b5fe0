namespace Melvitia.Common.Contracts.Interfaces;

public interface ILocationValidationResult
{
    string ErrorContent { get; }

    string ErrorTitle { get; }
}
