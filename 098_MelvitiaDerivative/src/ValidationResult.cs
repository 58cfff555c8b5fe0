/*
 * Validation outcome: the shared Success instance is valid with an empty message, while Failure
 * builds an invalid result carrying a message and a severity that defaults to Error.
 */
namespace Melvitia.Derivative
{
    public sealed class ValidationResult
    {
        public static ValidationResult Success { get; } = new() { IsValid = true };

        public bool IsValid { get; init; }

        public string ErrorMessage { get; init; } = string.Empty;

        public ValidationSeverity Severity { get; init; }

        public static ValidationResult Failure(string errorMessage, ValidationSeverity severity = ValidationSeverity.Error)
        {
            return new ValidationResult
            {
                IsValid = false,
                ErrorMessage = errorMessage,
                Severity = severity
            };
        }
    }
}
