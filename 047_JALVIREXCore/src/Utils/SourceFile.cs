using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

namespace JALVIREX.Core.Utils
{
    /// <summary>
    /// Presents a file that was involved in a referring operation.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Verified argument String overload")]
    public class SourceFile
    {
        /// <summary>
        /// Kept private so that every instance goes through Create or TryCreate.
        /// </summary>
        private SourceFile() { }

        /// <summary>
        /// Constructor that sets the file name of this object.
        /// </summary>
        /// <param name="fileName">The filename to set.</param>
        private SourceFile(string fileName)
        {
            // A fresh lock object and Id are made for each instance, so two SourceFile objects
            // that are equal by name still get different locks and ids.
            Name = fileName;
            LockObject = new object();
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Creates a new instance of SourceFile, but throws exceptions if the parameters don't match what is being passed.
        /// </summary>
        /// <param name="fileName">File name to check</param>
        /// <param name="mustExist">If true and if the file doesn't exist, an exception will be thrown</param>
        /// <returns>Source file object. If there were no problems, then SourceFile.FileName = FileName</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Verified argument String overload")]
        public static SourceFile Create(string fileName, bool mustExist, bool mustBeRooted)
        {
            if (mustBeRooted && !Path.IsPathRooted(fileName))
            {
                // Both failures throw FileNotFoundException, including the "not rooted" case, so
                // callers can catch a single exception type.
                throw new FileNotFoundException(string.Format(CultureInfo.CurrentCulture, Resource.SourceFileEx_FileMustHaveAbsolutePath, fileName), fileName);
            }

            // The rooted check runs first, so a relative path is reported as not rooted even when
            // it also does not exist.
            if (mustExist && !File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format(CultureInfo.CurrentCulture, Resource.SourceFileEx_FileNotExist, fileName), fileName);
            }

            return new SourceFile(fileName);
        }

        /// <summary>
        /// Try to create the SourceFile from the name.
        /// </summary>
        /// <param name="fileName">File name to check</param>
        /// <param name="mustExist">If true and if the file doesn't exist, the creation fails</param>
        /// <param name="file">The created SourceFile object.</param>
        /// <param name="failureReason">The failure reason to report.</param>
        /// <returns>true if able to create a SourceFile object, otherwise false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Verified argument String overload")]
        public static bool TryCreate(string fileName, out SourceFile file, out string failureReason, bool mustExist, bool mustBeRooted)
        {
            // Both out parameters are assigned on every path, as C# requires. On failure, file
            // stays null.
            file = null;

            if (mustBeRooted && !Path.IsPathRooted(fileName))
            {
                failureReason = string.Format(CultureInfo.CurrentCulture, Resource.NotRootedFileNameForCacheException, fileName);
                return false;
            }

            if (mustExist && !File.Exists(fileName))
            {
                failureReason = string.Format(CultureInfo.CurrentCulture, Resource.FileDoesNotExistForCacheException, fileName);
                return false;
            }

            file = new SourceFile(fileName);
            // An empty reason marks success, together with the true return value.
            failureReason = string.Empty;
            return true;
        }

        /// <summary>
        /// Gets name of this object's source file.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "IFOS requires FileName to be of type string")]
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The file extension
        /// </summary>
        public string FileExtension
        {
            // Computed from Name on each call, for example "a\b.TXT" gives ".TXT" with its case
            // kept and the dot included.
            get { return Path.GetExtension(Name); }
        }

        /// <summary>
        /// Gets whether the source file is ReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Reads the file system on each call, so the result can change between reads and
                // does not depend on how the object was created.
                FileInfo fileInfo = new FileInfo(Name);
                return fileInfo.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets lock object based on this object's source file.
        /// </summary>
        internal object LockObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the file's ID
        /// </summary>
        internal Guid Id
        {
            get;
            private set;
        }

        #region Overrides
        /// <summary>
        /// Determines whether the given object refers to the same file name, ignoring case.
        /// </summary>
        /// <returns>true if the names are equal, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            SourceFile sourceFile = obj as SourceFile;
            if (sourceFile == null) { return false; } // obj is null or not SourceFile

            // Paths are compared case-insensitively as plain strings, so "C:\A.txt" equals
            // "c:\a.TXT", while a relative path and its rooted form are not equal.
            return Name.Equals(sourceFile.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Calculates hash code of this object name.
        /// </summary>
        /// <returns>Hash code value based on this object name.</returns>
        public override int GetHashCode()
        {
            // Uses the same comparer as Equals, so names that differ only in case give the same
            // hash code.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name);
        }
        #endregion Overrides
    }
}
