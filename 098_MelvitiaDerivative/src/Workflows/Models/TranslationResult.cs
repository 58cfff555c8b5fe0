/*
 * Carries the outcome of a translation: the output URN, which the constructor turns into an empty
 * string when null, plus the manifest item and an optional advanced options id.
 */
namespace Melvitia.Derivative.Workflows.Models
{
    using System;

    public sealed class TranslationResult
    {    
        public TranslationResult(string? outputUrn, ManifestItem? manifestItem, string? advancedOptionsId)
        {
            OutputUrn = outputUrn ?? string.Empty;
            ManifestItem = manifestItem;
            AdvancedOptionsId = advancedOptionsId;
        }

        /// <summary>
        /// URN of the translated output
        /// </summary>
        public string OutputUrn { get; }

        public ManifestItem? ManifestItem { get; }
        public string? AdvancedOptionsId { get; }

        /// <summary>
        /// Create requires a manifest item and throws ArgumentNullException without one, while the
        /// public constructor accepts null.
        /// </summary>
        public static TranslationResult Create(string? outputUrn, ManifestItem? manifestItem, string? advancedOptionsId = null)
        {
            if (manifestItem == null)
            {
                throw new ArgumentNullException(nameof(manifestItem));
            }

            return new TranslationResult(outputUrn, manifestItem, advancedOptionsId);
        }
    }
}
