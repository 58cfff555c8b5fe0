using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Text;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Stores a Data Transfer Object of a synchronization file system entry.
    /// </summary>
    public sealed class StateSyncEntry
    {
        /// <summary>
        /// Maximum length of entry name.
        /// </summary>
        public const int MaximumNameLength = 255;

        /// <summary>
        /// The dictionary is parsed from ExtendedData on first use and rebuilt when ExtendedData is
        /// assigned a different string.
        /// </summary>
        private Lazy<IDictionary<string, string>> _extendedDataDictionary;
        private string _extendedData;

        /// <summary>
        /// Initializes an empty instance.
        /// </summary>
        public StateSyncEntry()
        {
            // Created up front so extended data helpers work even when ExtendedData was never set.
            _extendedDataDictionary = new Lazy<IDictionary<string, string>>(GetDictionary);
        }


        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        [Key]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the parent entry identifier.
        /// </summary>
        [Required]
        public string ParentId { get; set; }

        /// <summary>
        /// Gets or sets the name of the file system entry.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the last modification time for the file system entry.
        /// </summary>
        public DateTimeOffset LastWriteTime { get; set; }

        /// <summary>
        /// Gets or sets the creation time for the file system entry.
        /// </summary>
        public DateTimeOffset CreationTime { get; set; }

        /// <summary>
        /// Gets or sets the attributes of the file system entry.
        /// </summary>
        public SyncEntryAttributes Attributes { get; set; }

        /// <summary>
        /// Gets or sets the size of the file system entry, otherwise 0.
        /// </summary>
        public long Size { get; set; }


        /// <summary>
        /// Gets or sets a set of custom extensions to the primary data, stored as serialized key/value pairs.
        /// </summary>
        public string ExtendedData
        {
            get => _extendedData;
            set
            {
                if (value == _extendedData) return;
                _extendedData = value;
                // Assigning a new serialized string drops any earlier parsed dictionary and its
                // edits, so the string stays the single source of truth.
                _extendedDataDictionary = new Lazy<IDictionary<string, string>>(GetDictionary);
            }
        }

        /// <summary>
        /// Gets all extended data dictionary keys.
        /// </summary>
        [NotMapped]
        public IEnumerable<string> ExtendedDataKeys => _extendedDataDictionary.Value.Keys;

        /// <summary>
        /// Gets or sets the identifier of the file system entry contents including the primary data and
        /// any optional extended data.
        /// </summary>
        public string ContentVersion { get; set; }


        /// <summary>
        /// Gets a value indicating the entry is a directory.
        /// </summary>
        [NotMapped]
        public bool IsDirectory => (Attributes.HasFlag(SyncEntryAttributes.Directory));

        /// <summary>
        /// Gets a value indicating the entry is hidden.
        /// </summary>
        [NotMapped]
        public bool IsHidden => (Attributes.HasFlag(SyncEntryAttributes.Hidden));

        /// <summary>
        /// Gets or sets the escaped name of the file system entry.
        /// </summary>
        [NotMapped]
        public string FileName
        {
            get
            {
                // The escaped name is limited to MaximumNameLength, 255; a null Name gives a null
                // FileName.
                return Name != null ? MultiPointSynchronizer.EscapeNameToFileName(Name, MaximumNameLength, true) : null;
            }
            // Setting FileName stores the unescaped form into Name, so FileName and Name describe
            // the same entry.
            set { Name = MultiPointSynchronizer.UnescapeFileNameToName(value, true); }
        }

        /// <summary>
        /// Gets an extended data value.
        /// </summary>
        public bool TryGetExtendedDataValue(string name, out string value)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            var dictionary = _extendedDataDictionary.Value;
            return dictionary.TryGetValue(name, out value);
        }

        /// <summary>
        /// Gets an extended data <see cref="string"/> value.
        /// </summary>
        /// <returns><see langword="null"/> if not found or empty.</returns>
        public string GetNullifiedExtendedDataValue(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            var dictionary = _extendedDataDictionary.Value;
            dictionary.TryGetValue(name, out var value);
            // A missing key leaves value null, and Nullify also maps an empty string to null.
            return value.Nullify();
        }

        /// <summary>
        /// Gets an extended data typed value.
        /// </summary>
        public T GetExtendedDataValue<T>(string name, T defaultValue = default(T))
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            var dictionary = _extendedDataDictionary.Value;
            // A missing key returns the caller's default; a present but unconvertible value is
            // handed to ChangeType with the same default.
            if (!dictionary.TryGetValue(name, out var stringValue)) return defaultValue;
            return Conversions.ChangeType<T>(stringValue, defaultValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets an extended data value.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        public void SetExtendedDataValue(string name, object value)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            var dictionary = _extendedDataDictionary.Value;
            // A null value is kept as a key with a null value rather than removed, so it still
            // appears in ExtendedDataKeys.
            if (value == null)
            {
                dictionary[name] = null;
            }
            else if (value is string sValue)
            {
                dictionary[name] = sValue;
            }
            else
            {
                // Non-string values are formatted with the invariant culture so numbers and dates
                // round-trip through GetExtendedDataValue regardless of the current culture.
                dictionary[name] = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            }

            // The field is written directly instead of through the ExtendedData setter, so the
            // live dictionary is kept instead of being reparsed; pairs use ';' between entries and
            // '=' between key and value.
            _extendedData = DictionarySerializer<string>.Serialize(dictionary, null, ';', '=');
        }


        private IDictionary<string, string> GetDictionary()
        {
            return DictionarySerializer<string>.Deserialize(_extendedData, null, ';', '=');
        }

        /// <summary>
        /// Generates a string with advanced contextual information.
        /// </summary>
        public string Trace()
        {
            return Trace(false);
        }

        internal string Trace(bool parens = true)
        {
            StringBuilder b = new StringBuilder();
            if (parens)
            {
                b.Append('[');
            }

            b.Append("EntryId='"); b.Append(Id); b.Append('\'');
            if (ParentId != null)
            {
                b.Append(" PId='"); b.Append(ParentId); b.Append('\'');
            }
            if (Name != null)
            {
                b.Append(" Name='"); b.Append(Name); b.Append('\'');
            }
            // FileName is only shown when escaping changed the name, which makes escaped
            // characters visible in traces.
            if (FileName != null && FileName != Name)
            {
                b.Append(" FileName='"); b.Append(FileName); b.Append('\'');
            }
            // Unlike StateSyncChange, the whole DateTimeOffset is compared with MinValue here.
            if (LastWriteTime != DateTimeOffset.MinValue)
            {
                b.Append(" LastWrite="); b.Append(LastWriteTime.ToLocalTime().ToString("O"));
            }
            if (CreationTime != DateTimeOffset.MinValue)
            {
                b.Append(" Creation="); b.Append(CreationTime.ToLocalTime().ToString("O"));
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
            if (ExtendedData != null)
            {
                b.Append(" EData='"); b.Append(ExtendedData); b.Append('\'');
            }

            if (parens)
            {
                b.Append(']');
            }
            return b.ToString();
        }

        /// <summary>
        /// Formats a string with the file name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
