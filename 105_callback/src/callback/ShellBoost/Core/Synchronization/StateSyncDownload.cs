using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Stores a Data Transfer Object of a synchronization download request.
    /// </summary>
    public sealed class StateSyncDownload
    {
        /// <summary>
        /// Gets or sets the identifier of the change that requested the download.
        /// </summary>
        [Key]
        public long ChangeId { get; set; }

        /// <summary>
        /// Gets or sets the last known status.
        /// </summary>
        public DownloadStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the temporary file path where the content should be downloaded.
        /// </summary>
        [Required]
        public string FilePath { get; set; }


        /// <summary>
        /// Formats a string with the change id, the status, and the file path.
        /// </summary>
        public override string ToString()
        {
            // With a null FilePath the string simply ends after the status.
            return ChangeId + " " + Status + " " + FilePath;
        }
    }
}
