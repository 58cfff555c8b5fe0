using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;
using SyncEngine;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Represents an address or pointer at any file path or any other addressable input source or destination.
    /// This allows us to enforce thread safe processing of all jobs based on this value id.
    /// </summary>
    public sealed class JobValueId : IJobValueId
    {
        /// <summary>
        /// A good default to catch any scenario in which a user does not use or shuttle the proper value id.
        /// </summary>
        public static JobValueId Default => new JobValueId();

        /// <summary>
        /// Create a value ID from a given JobType and identifying information for a job.  This creates
        /// a sha-256 hash of the job family, job type, unique id and object hash.
        /// </summary>
        /// <param name="family">
        /// The JobFamily of the job to create the value id for.
        /// </param>
        /// <param name="type">
        /// The JobType of the job to create the value for.
        /// </param>
        /// <param name="uniqueId">
        /// Unique information for the job, no two of which should have the same value for a given family and job type (e.g.
        /// "C:/Folder1/Folder2" is fine for <see cref="JobType.ExpandFolder"/>.
        /// </param>
        public JobValueId(JobFamily family, JobType type, string uniqueId, ObjectHash objectHash)
        {
            // Parts are joined with no separator before hashing, so different splits of the same
            // text give the same id.
            Value = GetValueId(family, type, uniqueId, objectHash);
        }

        /// <summary>
        /// Create a value ID directly from the base64-encoded hash.
        /// </summary>
        public JobValueId(string jobValueIdText)
        {
            // Taken as given, without checking that it is base64. ValueAsBytes throws if it is
            // not.
            Check.IsNotNullOrWhitespace(jobValueIdText, nameof(jobValueIdText));
            Value = jobValueIdText;
        }

        JobValueId()
        {
            // The Default instance's value is the text "Default". It is not base64, so
            // ValueAsBytes throws for it. Every Default instance compares equal to every other.
            Value = nameof(Default);
        }

        public string Value { get; }
        public byte[] ValueAsBytes => System.Convert.FromBase64String(Value);

        /// <summary>
        /// Throws NullReferenceException for a null JobValueId.
        /// </summary>
        public static implicit operator string(JobValueId valueId) => valueId.ToString();

        public override string ToString() => Value;

        public override int GetHashCode() => Value.GetHashCode();

        public override bool Equals(object obj)
        {
            // Ordinal comparison of Value, which matches GetHashCode.
            return obj is JobValueId other && Value.Equals(other.Value);
        }

        static string GetValueId(JobFamily family, JobType type, string uniqueId, ObjectHash objectHash)
        {
            return (family.ToString() + type.ToString() + uniqueId + (string)objectHash).ToSha256();
        }
    }
}
