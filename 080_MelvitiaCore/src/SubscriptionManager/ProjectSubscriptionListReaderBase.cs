/*
 * Reads a JSON array of project-id strings from a file whose path each subclass supplies through
 * GetListPath. Read runs three stages: load the text, deserialize it, then filter it. A failing
 * stage degrades to an empty result rather than throwing. A missing file, an IO or access error,
 * invalid JSON, an empty array and a JSON null all end in an empty collection, each with its own
 * log message. Surviving ids are filtered to non-blank values and deduplicated case-insensitively,
 * keeping first-seen order.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Autodesk.Common.Logging;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.RemoteFileSystem.Contracts;
    using Newtonsoft.Json;

    /// <summary>
    /// Reads a project subscription list, which is a JSON array of serialized CDX project ids.
    /// </summary>
    internal abstract class ProjectSubscriptionListReaderBase
    {
        protected ProjectSubscriptionListReaderBase(IEnvironment environment, IFileSystem fileSystem, ILogger logger, string loggerContext)
        {
            this.Environment = environment;
            this.FileSystem = fileSystem;
            // Each subclass passes its own name as the logger context, so messages show which list
            // was read.
            this.Logger = logger.CreateContextLogger(new[] { loggerContext });
        }

        /// <summary>
        /// Called on every Read, so the path is resolved again each time rather than cached.
        /// </summary>
        protected abstract string GetListPath();

        protected IEnvironment Environment { get; }

        protected IFileSystem FileSystem { get; }

        protected ILogger Logger { get; }

        /// <summary>
        /// Reads the serialized project ids from the list. Returns an empty collection if the list
        /// is not found or cannot be read.
        /// </summary>
        public IReadOnlyCollection<string> Read()
        {
            string path = GetListPath();

            string? listContents = ReadFileContents(path);
            if (listContents == null)
            {
                return Array.Empty<string>();
            }

            // A JSON failure returns null here, and ToProjectIds then logs an information message
            // as well, so a malformed file produces both a warning and a "contained no projects"
            // line.
            List<string>? projectIds = Deserialize(listContents, path);

            return ToProjectIds(projectIds, path);
        }

        private string? ReadFileContents(string path)
        {
            // An absent file is an expected case and is logged only at Debug level, unlike read
            // failures.
            if (!this.FileSystem.FileExists(path))
            {
                this.Logger.Log(LogType.Debug, "No project subscription list found at {Path}; nothing to subscribe to", path);
                return null;
            }

            try
            {
                using (Stream stream = this.FileSystem.FileOpenRead(path))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IO and access errors are caught; an exception from FileExists itself, or of
                // another type, propagates to the caller.
                LogReadFailure(ex, path);
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                LogReadFailure(ex, path);
                return null;
            }
        }

        private List<string>? Deserialize(string contents, string path)
        {
            try
            {
                // A JSON literal null deserializes to null rather than throwing, and is then
                // treated like an empty list.
                return JsonConvert.DeserializeObject<List<string>>(contents);
            }
            catch (JsonException ex)
            {
                LogReadFailure(ex, path);
                return null;
            }
        }

        private IReadOnlyCollection<string> ToProjectIds(List<string>? projectIds, string path)
        {
            if (projectIds == null || projectIds.Count == 0)
            {
                this.Logger.Log(LogType.Information, "Project subscription list at {Path} contained no projects", path);
                return Array.Empty<string>();
            }

            var results = new List<string>(projectIds.Count);
            // Matching is ordinal and ignores case, and the first spelling seen is the one kept.
            // For example, ["A", "a", " ", null, "B"] yields ["A", "B"] and logs two missing-id
            // warnings.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string? projectId in projectIds)
            {
                if (NullableReferenceTypesSupport.String.IsNullOrWhiteSpace(projectId))
                {
                    this.Logger.Log(LogType.Warning, "Skipping project subscription list entry with a missing project id");
                    continue;
                }

                // Duplicates after the first are dropped silently, without a log entry.
                if (!seen.Add(projectId))
                {
                    continue;
                }

                results.Add(projectId);
            }

            // The count is formatted with the invariant culture, so the log text does not vary
            // with the machine locale.
            this.Logger.Log(LogType.Information, "Read {Count} project(s) from subscription list at {Path}", results.Count.ToString(System.Globalization.CultureInfo.InvariantCulture), path);
            return results;
        }

        private void LogReadFailure(Exception ex, string path)
        {
            this.Logger.Log(LogType.Warning, ex, "Failed to read project subscription list at {Path}; skipping automatic subscription", path);
        }
    }
}
