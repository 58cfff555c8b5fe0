namespace Melvitia.Derivative.Workflows.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Urn, TranslationType and OutputPath start as empty strings rather than null, unless a caller
    /// sets null.
    /// </summary>
    public class TranslationRequest
    {
        /// <summary>
        /// URN of the source file to translate
        /// </summary>
        public string? Urn { get; init; } = string.Empty;

        public string? DesignUrn { get; init; } = string.Empty;

        public string FileName { get; init; } = string.Empty;

        /// <summary>
        /// Type of translation requested
        /// </summary>
        public string? TranslationType { get; init; } = string.Empty;

        /// <summary>
        /// Path where the output file should be saved
        /// </summary>
        public string? OutputPath { get; init; } = string.Empty;

        /// <summary>
        /// Null unless set, unlike the string properties before it.
        /// </summary>
        public string? AcmNamespace { get; init; }
        /// <summary>
        /// Additional parameters specific to the translation type
        /// </summary>
        
        public IDictionary<string, object> CustomParameters { get; init; } = new Dictionary<string, object>();
    }
}
