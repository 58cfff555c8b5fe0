using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity
{
    /// <summary>
    /// Keeps the identity of a file or folder of a workspace (its times and checksum when it came
    /// from or went to the service, and the provider's properties) in a metadata file
    /// "_C\&lt;name&gt;.c" in a hidden folder next to it: one "key&lt;TAB&gt;value" line each.
    /// </summary>
    internal static class FileIdentityMetadataManager
    {
        private const string PropertyPrefix = "Property:";

        internal sealed class FileIdentityMetadata
        {
            public DateTime OriginalCreateTime { get; set; }

            public DateTime OriginalLastModifiedTime { get; set; }

            public DateTime OfflineAvailabilityFilterTime { get; set; }

            public int? OriginalChecksum { get; set; }

            public Collection<ProviderProperty> Properties { get; set; } = new Collection<ProviderProperty>();

            internal sealed class ProviderProperty
            {
                public ProviderProperty(string name, string value)
                {
                    Name = name;
                    Value = value;
                }

                public string Name { get; }

                public string Value { get; }
            }
        }

        public static string MetadataFilePath(string path)
        {
            var trimmed = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return Path.Combine(Path.GetDirectoryName(trimmed), Constants.DirectoryNames._C, Path.GetFileName(trimmed) + Constants.FileExtensions.CFile);
        }

        public static bool MetadataExists(string path) => File.Exists(MetadataFilePath(path));

        /// <summary>The metadata of the path, or null when there is none or it can't be read.</summary>
        public static FileIdentityMetadata ReadMetadata(string path)
        {
            var metadataFile = MetadataFilePath(path);
            if (!File.Exists(metadataFile))
            {
                return null;
            }

            try
            {
                var metadata = new FileIdentityMetadata();
                foreach (var line in File.ReadAllLines(metadataFile, Encoding.UTF8))
                {
                    var tab = line.IndexOf('\t');
                    if (tab < 0)
                    {
                        continue;
                    }

                    var key = line.Substring(0, tab);
                    var value = line.Substring(tab + 1);
                    switch (key)
                    {
                        case nameof(FileIdentityMetadata.OriginalCreateTime):
                            metadata.OriginalCreateTime = ParseTime(value);
                            break;
                        case nameof(FileIdentityMetadata.OriginalLastModifiedTime):
                            metadata.OriginalLastModifiedTime = ParseTime(value);
                            break;
                        case nameof(FileIdentityMetadata.OfflineAvailabilityFilterTime):
                            metadata.OfflineAvailabilityFilterTime = ParseTime(value);
                            break;
                        case nameof(FileIdentityMetadata.OriginalChecksum):
                            metadata.OriginalChecksum = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        default:
                            if (key.StartsWith(PropertyPrefix, StringComparison.Ordinal))
                            {
                                metadata.Properties.Add(new FileIdentityMetadata.ProviderProperty(key.Substring(PropertyPrefix.Length), value));
                            }

                            break;
                    }
                }

                return metadata;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is FormatException || e is OverflowException)
            {
                return null;
            }
        }

        public static bool WriteMetadata(string path, FileIdentityMetadata metadata) => WriteMetadata(path, metadata, true);

        /// <summary>Writes the metadata (kept as it is when overwrite is false and some exists); false when it can't be written.</summary>
        public static bool WriteMetadata(string path, FileIdentityMetadata metadata, bool overwrite)
        {
            var metadataFile = MetadataFilePath(path);
            if (!overwrite && File.Exists(metadataFile))
            {
                return true;
            }

            var text = new StringBuilder()
                .Append(nameof(FileIdentityMetadata.OriginalCreateTime)).Append('\t').AppendLine(FormatTime(metadata.OriginalCreateTime))
                .Append(nameof(FileIdentityMetadata.OriginalLastModifiedTime)).Append('\t').AppendLine(FormatTime(metadata.OriginalLastModifiedTime))
                .Append(nameof(FileIdentityMetadata.OfflineAvailabilityFilterTime)).Append('\t').AppendLine(FormatTime(metadata.OfflineAvailabilityFilterTime));
            if (metadata.OriginalChecksum.HasValue)
            {
                text.Append(nameof(FileIdentityMetadata.OriginalChecksum)).Append('\t').AppendLine(metadata.OriginalChecksum.Value.ToString(CultureInfo.InvariantCulture));
            }

            foreach (var property in metadata.Properties ?? new Collection<FileIdentityMetadata.ProviderProperty>())
            {
                text.Append(PropertyPrefix).Append(property.Name).Append('\t').AppendLine(property.Value);
            }

            try
            {
                var folder = new DirectoryInfo(Path.GetDirectoryName(metadataFile));
                if (!folder.Exists)
                {
                    folder.Create();
                    File.SetAttributes(folder.FullName, (folder.Attributes & ~FileAttributes.Directory) | FileAttributes.Hidden);
                }

                File.WriteAllText(metadataFile, text.ToString(), Encoding.UTF8);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static string FormatTime(DateTime time) => time.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);

        private static DateTime ParseTime(string value) => DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}
