/*
 * Wraps one file-system path behind a Java-style file API. The constructor resolves the path once
 * and keeps either a FileInfo or, when the full path exceeds MAX_PATH or is too long to resolve,
 * an LFileInfo. If neither can be built, the failure is stored in pending and thrown later by
 * CreateNewFile or GetCanonicalPath. Most members check lfile first, then file, and fall back to a
 * fixed default when neither exists. Times cross the boundary as milliseconds since 1970 through
 * DateConverter, and the listing methods return bare entry names that ListFiles joins back onto
 * this path.
 */
using System;
using System.IO;
using System.Collections;

namespace nsoftware.core.j2cs
{
    internal class JavaFile
    {
        /// <summary>
        /// The string exactly as given: GetPath returns it, and GetAbsolutePath and IsAbsolute read
        /// it unchanged.
        /// </summary>
        private string path;
        /// <summary>
        /// Error recorded when no wrapper could be built, so an empty or unusable path does not
        /// throw at construction.
        /// </summary>
        private FileNotFoundException pending = null;
        /// <summary>
        /// At most one of file and lfile is set, and both are null exactly when pending is set.
        /// </summary>
        private FileInfo file = null;
        private LFileInfo lfile = null;
        /// <summary>
        /// Full paths longer than this many characters go to LFileInfo instead of FileInfo.
        /// </summary>
        internal const int MAX_PATH = 247;

        internal JavaFile(string path)
        {
            this.path = path;
            // Calling Equals on a null path throws here. An empty path gets no wrapper and a
            // pending error.
            if (path.Equals(""))
            {
                file = null;
                pending = new FileNotFoundException("File path is empty.");
            }
            else
            {
                try
                {
                    // Any exception from the wrapper constructors, such as one for invalid
                    // characters, is caught below and kept with its message.
                    if (IsFilePathTooLong(path))
                    {
                        lfile = new LFileInfo(path);
                    }
                    else
                    {
                        file = new FileInfo(path);
                    }
                }
                catch (Exception e)
                {
                    file = null;
                    pending = new FileNotFoundException("File " + path + " not found. Error: " + e.Message);
                }
            }
        }

        public static bool IsFilePathTooLong(string path)
        {
            // GetFullPath resolves a relative path against the current directory, so the answer
            // depends on that directory. Exceptions other than PathTooLongException reach the
            // caller.
            try
            {
                if (System.IO.Path.GetFullPath(path).Length > MAX_PATH)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (PathTooLongException)
            {
                return true;
            }
        }

        internal JavaFile(string parent, string child)
            :
            this(GetRelativePath(parent, child))
        {
        }

        private static string GetRelativePath(string parent, string child)
        {
            // When both parts are empty the result is an empty path, so the constructor records
            // pending. Otherwise Path.Combine joins them, and an empty part simply yields the
            // other one.
            if (parent.Equals("") && child.Equals(""))
            {
                return "";
            }
            return Path.Combine(parent, child);
        }

        public void SetFileAttributes(FileAttributes attributes)
        {
            // With neither wrapper the call does nothing.
            if (lfile != null)
            {
                lfile.Attributes = attributes;
            }
            else if (file != null)
            {
                file.Attributes = attributes;
            }
        }

        public FileAttributes GetFileAttributes()
        {
            if (lfile != null)
            {
                return lfile.Attributes;
            }
            else if (file != null)
            {
                return file.Attributes;
            }
            // Default reported for an instance that has no wrapper.
            return System.IO.FileAttributes.Normal;
        }

        internal string GetParent()
        {
            // Only the FileInfo wrapper is consulted, so long-path instances report an empty
            // parent, and GetParentFile then yields an instance holding a pending error.
            return (file == null) ? "" : file.DirectoryName;
        }

        internal JavaFile GetParentFile()
        {
            return new JavaFile(GetParent());
        }

        internal string GetName()
        {
			if(file != null)
				return file.Name;
			else if (lfile != null)
				return lfile.Name;
			else
				return "";
        }

        internal string GetPath()
        {
            return path;
        }

        public override string ToString()
        {
			if (file != null)
				return file.FullName;
			else if (lfile != null)
				return lfile.FullName;
			else
				return "";
        }

        internal bool Exists()
        {
            // FileInfo.Exists is false for directories, so the directory check lets existing
            // directories count as well.
            if (file != null)
                return ((file.Exists) || (IsDirectory()));
            else if (lfile != null)
                return lfile.Exists;
            return false;
        }

        internal bool Delete()
        {
            try
            {
                if (lfile != null)
                {
                    lfile.Delete();
                    return true;
                }
                // With no wrapper, IsDirectory is false and file.Delete throws, which reads as
                // false. Directory.Delete without recursion fails on a non-empty directory, which
                // also turns into false.
                if (IsDirectory())
                {
                    Directory.Delete(file.FullName);
                }
                else
                {
                    file.Delete();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal long Length
        {
            get
            {
                try
                {
                    if (lfile != null)
                        return lfile.Length;
                    // Missing files, directories and instances with no wrapper all throw here and
                    // read as length 0.
                    return file.Length;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        internal long LastModified()
        {
            // LastWriteTime is in local time, and ToJavaFormat turns those local ticks into UTC
            // milliseconds. This needs a wrapper: an instance built from an unusable path throws
            // NullReferenceException.
            if (lfile != null)
                return DateConverter.ToJavaFormat(lfile.LastWriteTime.Ticks);
            else
                return DateConverter.ToJavaFormat(file.LastWriteTime.Ticks);
        }

        internal long LastAccessed()
        {
            if (lfile != null)
                return DateConverter.ToJavaFormat(lfile.LastAccessTime.Ticks);
            else
                return DateConverter.ToJavaFormat(file.LastAccessTime.Ticks);
        }

        internal long CreationTime()
        {
            if (lfile != null)
                return DateConverter.ToJavaFormat(lfile.CreationTime.Ticks);
            else
                return DateConverter.ToJavaFormat(file.CreationTime.Ticks);
        }
        
        internal bool SetLastModified(long value)
        {
            // Only IOException maps to false. Access-denied and other exceptions propagate to the
            // caller.
            try
            {
                if (lfile != null)
                {
                    // ToCSFormat turns milliseconds since 1970 into local-time ticks, matching the
                    // local time that these setters expect.
                    lfile.LastWriteTime = new DateTime(DateConverter.ToCSFormat(value));
                    return true;
                }
                // Directories are updated through a new DirectoryInfo on the same full path.
                if (IsDirectory())
                {
                    new DirectoryInfo(file.FullName).LastWriteTime = new DateTime(DateConverter.ToCSFormat(value));
                    return true;
                }
                file.LastWriteTime = new DateTime(DateConverter.ToCSFormat(value));
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }

        internal bool SetLastAccessed(long value)
        {
            try
            {
                if (lfile != null)
                {
                    lfile.LastAccessTime = new DateTime(DateConverter.ToCSFormat(value));
                    return true;
                }
                if (IsDirectory())
                {
                    new DirectoryInfo(file.FullName).LastAccessTime = new DateTime(DateConverter.ToCSFormat(value));
                    return true;
                }
                file.LastAccessTime = new DateTime(DateConverter.ToCSFormat(value));
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }

        internal bool SetCreationTime(long value)
        {
            try
            {
                if (lfile != null)
                {
                    lfile.CreationTime = new DateTime(DateConverter.ToCSFormat(value));
                    return true;
                }
                if(IsDirectory())
                {
                    new DirectoryInfo(file.FullName).CreationTime = new DateTime(DateConverter.ToCSFormat(value));
                    return true;
                }
                file.CreationTime = new DateTime(DateConverter.ToCSFormat(value));
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }

        private static string GetTempFileName()
        {
            // Path.GetTempFileName creates an empty file in the temporary directory and returns
            // its path, so the file already exists on return.
            return Path.GetTempFileName();
        }

        /// <summary>
        /// The prefix and suffix are not used, and the name comes from GetTempFileName.
        /// </summary>
        internal static JavaFile CreateTempFile(string ignoredPrefix, string ignoredSuffix)
        {
            return new JavaFile(GetTempFileName());
        }

        internal static JavaFile CreateTempFile(string ignoredPrefix, string ignoredSuffix, JavaFile folder)
        {
            // Throws the folder's pending error if the folder has no wrapper. Unlike the other
            // overloads, this one only builds a random name under the folder and creates nothing
            // on disk.
            string temp = folder.GetCanonicalPath();
            // A folder path with or without a trailing separator ends up with exactly one
            // separator before the name.
            if (!temp.EndsWith(new string(System.IO.Path.DirectorySeparatorChar, 1), StringComparison.Ordinal))
                temp += System.IO.Path.DirectorySeparatorChar;
            temp += GetRandomFileName();
            return new JavaFile(temp);
        }

        private static string GetRandomFileName()
        {
            return Path.GetRandomFileName();
        }

        internal static JavaFile CreateTempFile()
        {
            return new JavaFile(GetTempFileName());
        }

        internal static JavaFile CreateTempFile(string directory)
        {
            string file = null;
            // A null or empty directory creates a real temporary file. Otherwise a random name is
            // only joined to the directory, and nothing is created.
            if (string.IsNullOrEmpty(directory))
            {
                file = Path.GetTempFileName();
            }
            else
            {
                file = Path.Combine(directory, System.IO.Path.GetRandomFileName());
            }
            return new JavaFile(file);
        }

        /// <summary>
        /// Returned as a one-character string, while separatorChar gives the char itself.
        /// </summary>
        public static string separator
        {
            get
            {
                return Path.DirectorySeparatorChar + "";
            }
        }

        internal bool CreateNewFile()
        {
            // The recorded construction error is thrown first, and the rest works through the
            // FileInfo wrapper.
            if (file == null && pending != null)
                throw pending;

            if (file.Exists)
                return false;
            else
            {
                try
                {
                    // FileMode.CreateNew throws IOException if the file appeared after the Exists
                    // check. The stream is closed at once, which leaves an empty file.
                    FileStream temp = new FileStream(file.FullName, FileMode.CreateNew);
                    temp.Close();
                    return true;
                }
                catch (IOException ioe)
                {
                    // Refresh drops the cached state. If the file now exists, another creator got
                    // there first and the result is false; otherwise the error is rethrown.
                    file.Refresh();
                    if (file.Exists)
                        return false;
                    else
                        throw ioe;
                }
            }
        }

        internal bool RenameTo(JavaFile jf)
        {
            try
            {
                // Resolving the target's path throws its pending error when the target has no
                // wrapper, and the catch turns that into false.
                if (lfile != null)
                    return lfile.MoveTo(jf.GetCanonicalPath());
                if(IsDirectory())
                {
                    new DirectoryInfo(file.FullName).MoveTo(jf.GetCanonicalPath());
                    return true;
                }
                file.MoveTo(jf.GetCanonicalPath());
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        internal string GetCanonicalPath()
        {
            // An instance with no wrapper always has pending set, so this throws the stored error.
            if (lfile != null)
                return lfile.FullName;
            else if (file != null)
                return file.FullName;
            else
                throw pending;
        }

        internal JavaFile GetCanonicalFile()
        {
            return new JavaFile(GetCanonicalPath());
        }

        internal String GetAbsolutePath()
        {
            // Long-path instances return the raw path, which may still be relative.
            if (file != null)
            {
                return file.FullName;
            }
            else
            {
                return path;
            }
        }

        internal bool IsDirectory()
        {
            // The static Directory.Exists and File.Exists calls below read the disk at call time
            // rather than FileInfo's cached state.
            if (lfile != null)
                return lfile.IsDirectory();
            else if (file != null)
                return Directory.Exists(file.FullName);
            else
                return false;
        }

        internal bool IsFile()
        {
            if (lfile != null)
                return lfile.IsFile();
            else if (file != null)
                return System.IO.File.Exists(file.FullName);
            else
                return false;
        }

        internal bool IsHidden()
        {
            if (lfile != null)
                return lfile.IsHide();
            else if (file != null)
                return ((file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden);
            else
                return false;
        }

        internal bool IsAbsolute()
        {
            // Reads the raw path, and returns false whenever there is no FileInfo wrapper,
            // including for long-path instances.
            if (file == null)
            {
                return false;
            }
            else return Path.IsPathRooted(path);
        }

        /// <summary>
        /// An instance with no wrapper is reported as writable.
        /// </summary>
        internal bool CanWrite()
        {
            if (lfile != null)
                return !lfile.IsReadOnly();
            else if (file != null)
                return ((file.Attributes & FileAttributes.ReadOnly) == 0);
            else
                return true;
        }

        internal bool Mkdirs()
        {
            return Mkdirs(false);
        }

        internal bool Mkdirs(bool allowExtension)
        {
            try
            {
                if (lfile != null)
                {
                    lfile.CreateDirectory();
                    return true;
                }
                string fullName = file.FullName;
                // Without allowExtension, a name with an extension is taken as a file and only its
                // parent is made: for 'a/b/c.txt' that is 'a/b'. CreateDirectory builds every
                // missing level and succeeds if the directory already exists, while any exception
                // yields false.
                if ((!allowExtension) && (Path.HasExtension(file.FullName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file.FullName));
                }
                else
                {
                    Directory.CreateDirectory(Path.GetFullPath(file.FullName));
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        internal String[] List()
        {
            try
            {
                // Entries arrive as full paths, in the order the file system returns them.
                string[] nameFiles = lfile != null ? lfile.GetFileSystemEntries() : Directory.GetFileSystemEntries(file.FullName);
                string[] retString = new string[nameFiles.Length];
                for (int i = 0; i < retString.Length; i++)
                {
                    retString[i] = Converter.GetNormalizedString(nameFiles[i]);
                    // Cutting at the last '/' and then at the last '\' handles either separator:
                    // 'd/s\a.txt' becomes 's\a.txt' and then 'a.txt'.
                    int pos = retString[i].LastIndexOf('/');
                    retString[i] = retString[i].Substring(pos + 1);
                    pos = retString[i].LastIndexOf('\\');
                    retString[i] = retString[i].Substring(pos + 1);
                }
                return retString;
            }
            catch (Exception)
            {
                // Any failure, including a missing directory or a path that names a plain file,
                // gives an empty array.
                return new String[0];
            }
        }

        internal JavaFile[] ListFiles()
        {
            String[] filesName = List();
            JavaFile[] retFiles = new JavaFile[filesName.Length];
            for (int i = 0; i < filesName.Length; i++)
            {
                // Each child is rebuilt from this instance's full path and the bare name, so the
                // child may itself take the long-path route.
                retFiles[i] = new JavaFile(GetCanonicalPath(), filesName[i]);
            }
            return retFiles;
        }

        internal JavaFile[] ListFiles(FileFilter filter)
        {
            String[] filesName = List();
            JavaFile jfile;
            ArrayList rec = new ArrayList();
            for (int i = 0; i < filesName.Length; i++)
            {
                jfile = new JavaFile(GetCanonicalPath(), filesName[i]);
                // A null filter accepts every entry.
                if ((filter == null) || (filter.Accept(jfile)))
                    rec.Add(jfile);
            }
            JavaFile[] retFiles = new JavaFile[rec.Count];
            for (int i = 0; i < retFiles.Length; i++)
                retFiles[i] = (JavaFile)rec[i];
            return retFiles;
        }

        internal String[] List(FilenameFilter filter)
        {
            try
            {
                // Only the FileInfo wrapper is read, so long-path instances fall into the catch.
                // Unlike List(), a failure here returns null rather than an empty array.
                String[] filesName = Directory.GetFileSystemEntries(file.FullName);
                var rec = new ArrayList();
                for (int i = 0; i < filesName.Length; i++)
                {
                    string tmpFName = Converter.GetNormalizedString(filesName[i]);
                    int pos = tmpFName.LastIndexOf('/');
                    tmpFName = tmpFName.Substring(pos + 1);
                    pos = tmpFName.LastIndexOf('\\');
                    tmpFName = tmpFName.Substring(pos + 1);
                    if ((filter == null) || (filter.Accept(this, tmpFName)))
                        rec.Add(tmpFName);
                }
                String[] retFiles = new String[rec.Count];
                for (int i = 0; i < retFiles.Length; i++)
                {
                    retFiles[i] = (String)rec[i];
                }
                return retFiles;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal FileStream OpenLFile(string mode)
        {
            if (lfile != null)
                return lfile.OpenFile(mode);
            // Instances with a normal-length path get null.
            return null;
        }

        internal static char separatorChar
        {
            get
            {
                return Path.DirectorySeparatorChar;
            }
        }

        internal static Stream OpenFile(string path, FileMode mode, FileAccess access, FileShare share)
        {
            // Long paths open through LFileInfo with mode 'r' for FileMode.Open and 'rw' for any
            // other mode, and the access and share arguments are not passed on.
            if (IsFilePathTooLong(path))
            {
                var jFile = new JavaFile(path);
                if (jFile.lfile != null)
                {
                    if (mode == FileMode.Open)
                    {
                        return jFile.lfile.OpenFile("r");
                    }
                    else
                    {
                        return jFile.lfile.OpenFile("rw");
                    }
                }
            }

            // Reached for normal paths and for long paths whose LFileInfo could not be built.
            return new FileStream(path, mode, access, share);
        }
    }
}
