using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Stores a Data Transfer Object of a logged synchronization change.
    /// </summary>
    public sealed class StateSyncChange
    {
        /// <summary>
        /// The segment list is built lazily from FilePath and rebuilt whenever FilePath changes, so
        /// it never reflects a stale path.
        /// </summary>
        private Lazy<PathSegmentList> _filePathSegments;
        private string _filePath;

        /// <summary>
        /// Initializes an empty instance.
        /// </summary>
        public StateSyncChange()
        {
            // The Lazy must exist before any FilePath access, because FilePathSegments reads it
            // directly.
            _filePathSegments = new Lazy<PathSegmentList>(GetFilePathSegments);
            // A new change defaults to the current local time; stored records overwrite this on
            // load.
            EventTime = DateTime.Now;
        }


        /// <summary>
        /// Gets or sets the incremental identifier on the stored record.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }


        /// <summary>
        /// Gets or sets the original source of the change.
        /// </summary>
        [Required]
        public string EventEndPointIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the original identifier of the file.
        /// </summary>
        [Required]
        public string EntryId { get; set; }

        /// <summary>
        /// Gets or sets the original identifier of the directory containing the file.
        /// </summary>
        [Required]
        public string ParentEntryId { get; set; }

        /// <summary>
        /// Gets or sets the last known status.
        /// </summary>
        public ChangeStatus Status { get; set; }


        /// <summary>
        /// Gets or sets the type of the change.
        /// </summary>
        public SyncFileSystemEventType EventType { get; set; }

        /// <summary>
        /// Gets or sets the event time on the source.
        /// </summary>
        public DateTime EventTime { get; set; }


        /// <summary>
        /// Gets or sets the original path of the file.
        /// </summary>
        [Required]
        public string FilePath
        {
            get => _filePath;
            set
            {
                // Setting the same path keeps the already computed segments instead of discarding
                // them.
                if (value == _filePath) return;
                _filePath = value;
                // Replacing the Lazy rather than the segments defers parsing until
                // FilePathSegments is next read.
                _filePathSegments = new Lazy<PathSegmentList>(GetFilePathSegments);
            }
        }

        /// <summary>
        /// Gets or sets the modification time on the original file.
        /// </summary>
        public DateTimeOffset LastWriteTime { get; set; }

        /// <summary>
        /// Gets or sets the creation time on the original file.
        /// </summary>
        public DateTimeOffset CreationTime { get; set; }

        /// <summary>
        /// Gets or sets the attributes of the original file.
        /// </summary>
        public SyncEntryAttributes Attributes { get; set; }

        /// <summary>
        /// Gets or sets the size of the original file.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the identifier for a specific original file content version.
        /// </summary>
        public string ContentVersion { get; set; }


        /// <summary>
        /// Gets a value indicating when the change applies to a directory.
        /// </summary>
        [NotMapped]
        public bool IsDirectory => Attributes.HasFlag(SyncEntryAttributes.Directory);

        /// <summary>
        /// Gets a value indicating when the change applies to a hidden entry.
        /// </summary>
        [NotMapped]
        public bool IsHidden => Attributes.HasFlag(SyncEntryAttributes.Hidden);

        /// <summary>
        /// Gets the file path with support for comparing segments.
        /// </summary>
        [NotMapped]
        public PathSegmentList FilePathSegments => _filePathSegments.Value;


        /// <summary>
        /// Gets or sets the original path of the file before a <see cref="SyncFileSystemEventType.Moved"/>
        /// event.
        /// </summary>
        /// <value>
        /// It should be <see langword="null"/> when the <see cref="EventType"/> is not
        /// <see cref="SyncFileSystemEventType.Moved"/>; otherwise it must be a non
        /// empty string.
        /// </value>
        public string OldFilePath { get; set; }


        /// <summary>
        /// Generates a string with advanced contextual information.
        /// </summary>
        public string Trace()
        {
            return Trace(false);
        }

        /// <summary>
        /// With parens the trace is wrapped in square brackets for embedding in longer messages;
        /// the public overload leaves them out.
        /// </summary>
        internal string Trace(bool parens = true)
        {
            StringBuilder b = new StringBuilder();
            if (parens)
            {
                b.Append('[');
            }

            // Id and Type are always written, so a change that was not stored yet shows
            // ChangeId='0'.
            b.Append("ChangeId='"); b.Append(Id); b.Append("' Type="); b.Append(EventType);

            if (EntryId != null)
            {
                b.Append(" EntryId='"); b.Append(EntryId); b.Append('\'');
            }
            if (EventEndPointIdentifier != null)
            {
                b.Append(" EventEndPoint='"); b.Append(EventEndPointIdentifier); b.Append('\'');
            }
            // Fields left at their default value are skipped to keep traces short; Size is always
            // written, even when zero.
            if (EventTime != DateTime.MinValue)
            {
                b.Append(" Time="); b.Append(EventTime.ToLocalTime().ToString("o"));
            }
            if (FilePath != null)
            {
                b.Append(" Path='"); b.Append(FilePath); b.Append('\'');
            }
            // The check uses the DateTime part, so any offset paired with a minimum date is also
            // treated as unset.
            if (LastWriteTime.DateTime != DateTime.MinValue)
            {
                b.Append(" LastWrite="); b.Append(LastWriteTime.ToLocalTime());
            }
            if (CreationTime.DateTime != DateTime.MinValue)
            {
                b.Append(" Creation="); b.Append(CreationTime.ToLocalTime());
            }
            if (Attributes != SyncEntryAttributes.None)
            {
                b.Append(" Atts="); b.Append(Attributes);
            }
            b.Append(" Size="); b.Append(Size);
            if (ContentVersion != null)
            {
                b.Append(" Version='"); b.Append(ContentVersion); b.Append('\'');
            }

            if (OldFilePath != null)
            {
                b.Append(" OldFilePath='"); b.Append(OldFilePath); b.Append('\'');
            }

            if (parens)
            {
                b.Append(']');
            }
            return b.ToString();
        }

        /// <summary>
        /// Formats a string with the type and file path of target and with optional old path.
        /// </summary>
        public override string ToString()
        {
            // The arrow form appears whenever OldFilePath is set, regardless of EventType.
            if (OldFilePath == null) return EventType.ToString() + ": " + FilePath;
            else return EventType.ToString() + ": " + OldFilePath + " => " + FilePath;
        }

        private PathSegmentList GetFilePathSegments()
        {
            // A null path gives null segments, so FilePathSegments can be null.
            return FilePath != null ? new PathSegmentList(FilePath, null) : null;
        }
    }
}
