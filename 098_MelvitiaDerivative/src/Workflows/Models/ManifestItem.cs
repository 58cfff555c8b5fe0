namespace Melvitia.Derivative.Workflows.Models
{
    /// <summary>
    /// Full counterpart of DesignManifestItem, carried by results and statuses.
    /// </summary>
    public sealed class ManifestItem
    {
        public ManifestItem(string? status, string? progress, string? role, string? urn, string? optionsKey)
        {
            Status = status;
            Progress = progress;
            Role = role;
            Urn = urn;
            OptionsKey = optionsKey;
        }

        /// <summary>
        /// Status of manifest item: success, pending, failed
        /// </summary>
        public string? Status { get; }

        /// <summary>
        /// Generation progress, can be from 0% to 100%
        /// </summary>
        public string? Progress { get; }

        /// <summary>
        /// Role, one of: 
        /// thumbnail,
        /// graphics,
        /// raas,
        /// lineage,
        /// interferencedetection,
        /// preview,
        /// sharedproperties,
        /// bubble,
        /// manifest,
        /// validation,
        /// extracteddata,
        /// ese,
        /// property,
        /// resourceextractionjson,
        /// svf
        /// thumb.jpeg
        /// </summary>
        public string? Role { get; }

        /// <summary>
        /// May be null; nothing checks it here.
        /// </summary>
        public string? Urn { get; }
        public string? OptionsKey { get; }
    }
}
