using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.DataIngestion
{
    /// <summary>
    /// Represents validation result for a location.
    /// </summary>
    public sealed class LocationValidationResult : ILocationValidationResult
    {

        /// <summary>
        /// Creates a new instance of <see cref="LocationValidationResult"/> to retain only error messages.
        /// </summary>
        /// <param name="errorContent">The error content that needs to be displayed to the user.</param>
        /// <param name="errorTitle">The error title that needs to be displayed to the user.</param>
        public static LocationValidationResult CreateError(string errorContent, string errorTitle = "") =>
            new LocationValidationResult(errorContent, errorTitle);

        /// <summary>
        /// Represents a successful validation result.
        /// </summary>
        public static LocationValidationResult Success { get; } = new LocationValidationResult();

        /// <summary>
        /// Whether the location is valid or not.
        /// </summary>
        public bool IsValidLocation { get; } = true;

        /// <summary>
        /// The error content that needs to be displayed to the user.
        /// </summary>
        public string ErrorContent { get; } = string.Empty;

        /// <summary>
        /// The error title that needs to be displayed to the user.
        /// </summary>
        public string ErrorTitle { get; } = string.Empty;

        /// <summary>
        /// Backs the shared Success instance; the property initializers leave it valid with empty
        /// messages.
        /// </summary>
        private LocationValidationResult()
        {
        }

        /// <summary>
        /// Every error result is invalid even when both messages are empty.
        /// </summary>
        private LocationValidationResult(string errorContent, string errorTitle = "")
        {
            IsValidLocation = false;
            ErrorContent = errorContent;
            ErrorTitle = errorTitle;
        }

    }
}
