namespace Melvitia.Derivative.Workflows.Models
{
    /// <summary>
    /// At most one of the three flags is set by the factory methods; a direct constructor call can
    /// set any combination.
    /// </summary>
    public sealed class TranslationStatus
    {
        public TranslationStatus(bool isSuccess, bool isFailed, bool isTimeout, ManifestItem? manifestItem, string? errorMessage)
        {
            IsSuccess = isSuccess;
            IsFailed = isFailed;
            IsTimeout = isTimeout;
            ManifestItem = manifestItem;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Indicates if the translation completed successfully
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// Indicates if the translation failed
        /// </summary>
        public bool IsFailed { get; }

        /// <summary>
        /// Indicates if the operation timed out
        /// </summary>
        public bool IsTimeout { get; }

        /// <summary>
        /// Manifest item of the translation
        /// </summary>
        public ManifestItem? ManifestItem { get; }

        /// <summary> 
        /// Error message if translation failed
        /// </summary>
        public string? ErrorMessage { get; }

        /// <summary>
        /// Succeeds even with a null manifest item; the error message is always null.
        /// </summary>
        public static TranslationStatus Success(ManifestItem? manifestItem)
        {
            return new TranslationStatus(true, false, false, manifestItem, null);
        }

        /// <summary>
        /// Carries no manifest item.
        /// </summary>
        public static TranslationStatus Failed(string errorMessage)
        {
            return new TranslationStatus(false, true, false, null, errorMessage);
        }

        /// <summary>
        /// One shared instance with a fixed message.
        /// </summary>
        public static TranslationStatus Timeout { get; } = new TranslationStatus(
            false, false, true, null, "Translation operation timed out");

    }
    
    /// <summary>
    /// Exactly one legacy field is set by each factory, and callers prefer it over Success and
    /// OutputPath.
    /// </summary>
    public sealed class WorkflowResult
    {
        /// <summary>
        /// Success flag for the result
        /// </summary>
        public bool Success { get; init; }

        /// <summary>
        /// Output file path (may be empty for failed results)
        /// </summary>
        public string? OutputPath { get; init; } = string.Empty;

        /// <summary>
        /// Legacy result for SVF workflow (backward compatibility)
        /// </summary>
        public Melvitia.FileSystem.Common.Contracts.Currency.TranslateItemResult? LegacySvfResult { get; init; }

        /// <summary>
        /// Legacy result for ATFX workflow (backward compatibility)
        /// </summary>
        public (bool success, string outputPath)? LegacyAtfxResult { get; init; }

        /// <summary>
        /// Creates a result from legacy SVF result
        /// </summary>
        public static WorkflowResult FromSvfResult(Melvitia.FileSystem.Common.Contracts.Currency.TranslateItemResult svfResult, string? outputPath)
        {
            // Success is true only for TranslateItemResult.Success; other values keep their detail
            // in LegacySvfResult.
            return new WorkflowResult
            {
                Success = svfResult == Melvitia.FileSystem.Common.Contracts.Currency.TranslateItemResult.Success,
                OutputPath = outputPath,
                LegacySvfResult = svfResult
            };
        }

        /// <summary>
        /// Creates a result from legacy ATFX result
        /// </summary>
        public static WorkflowResult FromAtfxResult(bool success, string? outputPath)
        {
            // The tuple repeats Success and OutputPath so the legacy caller gets them back
            // unchanged.
            return new WorkflowResult
            {
                Success = success,
                OutputPath = outputPath,
                LegacyAtfxResult = (success, outputPath)
            };
        }
    }
}
