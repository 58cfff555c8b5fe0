namespace Melvitia.Connector.Forge.Common.Paths
{
    using System;

    /// <summary>
    /// Represents a relativePath of the form A-0000321-ASM\FILES\ASSEMBLY\PART.jt.
    /// </summary>
    public class PathRelativeToWipProject
    {
        public PathRelativeToWipProject(string projectUrn, string relativePath)
        {
            this.ProjectUrn = projectUrn;
            this.RelativePath = relativePath;
        }

        /// <summary>
        /// Gets the WIP Project this path is located under.
        /// </summary>
        public string ProjectUrn { get; }

        /// <summary>
        /// Gets the relative path.
        /// </summary>
        public string RelativePath { get; }

        /// <summary>
        /// Determines if the object is the same. Comparisons are done on a case insensitive basis.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>Whether the object is the same or not.</returns>
        public override bool Equals(object obj)
        {
            // Project URN and relative path must both match, ignoring case, to agree with
            // GetHashCode and the case-insensitive lookups.
            if (obj is not PathRelativeToWipProject otherPath)
            {
                return false;
            }

            if (!string.Equals(otherPath.ProjectUrn, ProjectUrn, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!string.Equals(otherPath.RelativePath, RelativePath, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Hashes only the relative path; paths in different projects with the same relative
            // path collide but stay unequal.
            if (!string.IsNullOrEmpty(RelativePath))
            {
                return StringComparer.OrdinalIgnoreCase.GetHashCode(RelativePath);
            }

            return 0;
        }
    }
}
