/*
 * Static helpers used by provider unit tests. They read and write test data as XML, turn
 * serialized key/value lists into dictionaries with some path values made absolute, and convert
 * between relative and absolute paths. They also make backup copies of files and folders, wait for
 * or kill processes, read the OS name from the registry and filter or re-identify file properties.
 * ConvertKVPairToDict depends on GetAbsolutePath. The admin copy and the process kill both go
 * through ExecuteCommandAsAdmin, which runs one cmd.exe /C command and waits for it. No static
 * fields are kept, so calls share no state and need no order.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.NetStandard.Utils
{
    public static class Helper
    {
        #region API

        /// <summary>
        /// Read the xml file and parse it into the defined object
        /// </summary>
        public static T ReadXml<T>(string path) where T : class, ISerializable
        {
            // Exceptions reach the caller: a missing file throws from StreamReader, and XML that
            // cannot be mapped onto T throws InvalidOperationException from Deserialize.
            // TryReadXml returns a bool instead.
            XmlSerializer ser = new XmlSerializer(typeof(T));
            using (StreamReader reader = new StreamReader(path))
            {
                return (T)ser.Deserialize(reader);
            }
        }

        /// <summary>
        /// Try to read xml file and parse it into the defined object
        /// </summary>
        public static bool TryReadXml<T>(string path, out T outputObj) where T : class, ISerializable
        {
            // This is set before anything can fail, so outputObj is null on every false return.
            outputObj = default(T);
            XmlSerializer ser = new XmlSerializer(typeof(T));
            try
            {
                // CloseInput makes disposing the XmlReader also close the FileStream opened by
                // File.OpenRead.
                using (XmlReader reader = XmlReader.Create(File.OpenRead(path), new XmlReaderSettings { CloseInput = true }))
                {
                    // CanDeserialize checks whether the root element is the one the serializer for
                    // T expects, so a file written for another type returns false without
                    // throwing.
                    if (!ser.CanDeserialize(reader))
                    {
                        return false;
                    }
                    try
                    {
                        // XmlSerializer reports content it cannot map onto T as
                        // InvalidOperationException, which the catch below turns into false.
                        outputObj = (T)ser.Deserialize(reader);
                        return true;
                    }
                    catch (InvalidOperationException)
                    {
                        return false;
                    }
                }
            }
            catch (IOException)
            {
                // IOException also covers a missing file or folder and a locked file. Other
                // failures, such as UnauthorizedAccessException or an invalid path, are not caught
                // and reach the caller.
                return false;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Convert list of serializable pair to dictionary
        /// </summary>
        public static Dictionary<string, string> ConvertKVPairToDict(this List<SerializableKeyValuePair<string, string>> list)
        {
            // Keys compare case-sensitively. When a key appears more than once, the first pair in
            // the list wins and later ones are dropped.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (var pair in list)
            {
                if (!dict.TryGetValue(pair.Key, out _))
                {
                    dict.Add(pair.Key, pair.Value);
                }
            }

            // Values under these two keys are turned into absolute paths, and all other values are
            // kept as read.
            var specialProps = new List<string>
            {
                "Inventor.ProjectFile",
                "AutoCAD.SearchPaths",
            };

            foreach (var key in specialProps)
            {
                if (dict.TryGetValue(key, out string workingFilePath))
                {
                    // rootDir is three levels above the current directory: with C:\w\x\y\z,
                    // GetParent gives C:\w\x\y and the two Parent steps give C:\w. Parent is null
                    // at a drive root, so the current directory must be at least four levels deep.
                    string rootDir = System.IO.Directory.GetParent(System.IO.Directory.GetCurrentDirectory()).Parent.Parent.FullName;
                    // Relative values resolve against the folder that contains rootDir, so with
                    // rootDir C:\w the value p\f.txt becomes C:\p\f.txt. Absolute values pass
                    // through unchanged.
                    string absolutepath = Helper.GetAbsolutePath(rootDir, workingFilePath, true);
                    dict[key] = absolutepath;
                }
            }
            return dict;
        }

        /// <summary>
        /// Write the object into xml in the given path
        /// </summary>
        public static void WriteToXml<T>(this T ObjectToXml, string fileName) where T : class, ISerializable
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // File.CreateText creates fileName or truncates it, so an existing file is replaced.
            using (TextWriter writer = File.CreateText(fileName))
            {
                serializer.Serialize(writer, ObjectToXml);
            }
        }

        /// <summary>
        /// Return absolute path of path respective to the directory containing rootDirectory.
        /// </summary>
        public static string GetAbsolutePath(string rootDirectory, string path, bool convertToAbsolutePath = true)
        {
            // With the flag off, the input is returned as is, even when it is null or blank.
            if (!convertToAbsolutePath)
            {
                return path;
            }

            // A null or blank path gives an empty string, not a path.
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            string absolutePath = path;
            // A path counts as absolute only when Path.GetFullPath leaves it unchanged, ignoring
            // case; a relative path resolves against the current directory and so differs. A
            // rooted but unnormalized path such as C:\a\..\b also takes the branch below, where
            // Path.Combine keeps it and GetFullPath turns it into C:\b.
            if (!path.Equals(Path.GetFullPath(path), StringComparison.InvariantCultureIgnoreCase))
            {
                // Relative paths are anchored at the folder that contains rootDirectory, not at
                // rootDirectory itself: C:\src\proj with data\a.xml gives C:\src\data\a.xml.
                absolutePath = Path.GetFullPath(Path.Combine(Path.GetFullPath(Path.GetDirectoryName(rootDirectory)), path));
            }
            return absolutePath;
        }

        /// <summary>
        /// Return relative path of fullFilePath respective to mainDir.
        /// </summary>
        public static string GetRelativePath(string mainDir, string fullFilePath)
        {
            // The trailing backslash makes the last folder of mainDir a whole segment for the
            // prefix comparison below.
            if (!mainDir.EndsWith(@"\"))
            {
                mainDir += @"\";
            }

            int index = -1;
            int substringLength = mainDir.IndexOf('\\');
            int count = 0;

            // The prefix of mainDir grows by one backslash-ended segment per pass and is compared
            // with the start of fullFilePath, ignoring case. index ends at the length of the
            // longest shared prefix, and count at the number of shared segments, drive root
            // included.
            while (substringLength >= 0)
            {
                substringLength++;
                if (string.Compare(mainDir, 0, fullFilePath, 0, substringLength, true) != 0)
                {
                    break;
                }
                index = substringLength;
                substringLength = mainDir.IndexOf('\\', substringLength);
                count++;
            }


            // Example: C:\a\b and C:\a\c\f.txt share C:\a\ (index 5, count 2), so the rest,
            // c\f.txt, gets one ..\ for each backslash left in mainDir after index, giving
            // ..\c\f.txt. Paths that share only a drive root (index 3), or nothing, are returned
            // unchanged.
            if (index > 3 && count >= 2)
            {
                fullFilePath = fullFilePath.Substring(index);
                substringLength = mainDir.IndexOf("\\", index);
                while (substringLength >= 0)
                {
                    fullFilePath = @"..\" + fullFilePath;
                    substringLength = mainDir.IndexOf("\\", substringLength + 1);
                }
            }
            return fullFilePath;
        }

        public static string BackupFile(string path)
        {
            string extension = System.IO.Path.GetExtension(path);
            string destination = $@"{System.IO.Path.GetDirectoryName(path)}\{System.IO.Path.GetFileNameWithoutExtension(path)}_Copy{extension}";

            CopyFile(path, destination);
            return destination;
        }

        /// <summary>
        /// Names the copy the same way as BackupFile, but copies through cmd commands in
        /// CopyFileAsAdmin.
        /// </summary>
        public static string BackupFileAsAdmin(string path)
        {
            string extension = System.IO.Path.GetExtension(path);
            string destination = $@"{System.IO.Path.GetDirectoryName(path)}\{System.IO.Path.GetFileNameWithoutExtension(path)}_Copy{extension}";

            CopyFileAsAdmin(path, destination);
            return destination;
        }

        public static void CopyFile(string source, string destination)
        {
            // Clearing attributes first lets the overwrite below succeed on a read-only
            // destination, which File.Copy otherwise refuses.
            if (File.Exists(destination))
            {
                File.SetAttributes(destination, FileAttributes.Normal);
            }
            File.Copy(source, destination, true);
        }

        /// <summary>
        /// Replaces destDirName with a fresh copy of sourceDirName. Deleting an existing
        /// destination first is what lets each CopyTo run without overwrite, and each recursive
        /// call does the same for its subfolder.
        /// </summary>
        private static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                return; // Silently fail if the source directory does not exist
            }

            DirectoryInfo[] dirs = dir.GetDirectories();

            // Delete the destination directory if it exists
            if (Directory.Exists(destDirName))
            {
                Directory.Delete(destDirName, true);
            }

            // Create the destination directory
            Directory.CreateDirectory(destDirName);

            // Copy the files from the source directory
            foreach (FileInfo file in dir.GetFiles())
            {
                string tempFilePath = Path.Combine(destDirName, file.Name);
                file.CopyTo(tempFilePath, false); // Do not allow overwriting existing files
            }

            // If copying subdirectories is required, copy them and their contents
            if (copySubDirs)
            {
                foreach (DirectoryInfo subDir in dirs)
                {
                    string tempDirPath = Path.Combine(destDirName, subDir.Name);
                    CopyDirectory(subDir.FullName, tempDirPath, copySubDirs); // Recursive call
                }
            }
        }

        public static void CopyFileAsAdmin(string source, string destination)
        {
            string commandArguments = string.Empty;
            // Removing any existing destination first, quietly and including read-only files,
            // means xcopy always writes a new file.
            commandArguments = string.Format(" /q /f {0}", EnclosePathWithDoubleQuotes(destination));
            ExecuteCommandAsAdmin("del", commandArguments);

            commandArguments = string.Format(" /r /y {0} {1}*", EnclosePathWithDoubleQuotes(source), EnclosePathWithDoubleQuotes(destination));
            // Piping f into xcopy answers its question whether the destination is a file or a
            // folder; /r overwrites read-only files and /y skips the overwrite prompt.
            ExecuteCommandAsAdmin("echo f | xcopy", commandArguments);
        }

        public static string BackupFolder(string directory)
        {
            if (directory == null)
            {
                return null;
            }

            // TrimEnd drops a trailing separator, so C:\data\ and C:\data both back up to
            // C:\data_Copy\. A missing source folder still returns this name, but nothing is
            // copied.
            string destination = $@"{directory.TrimEnd(Path.DirectorySeparatorChar)}_Copy\";
            CopyDirectory(directory, destination, true);
            return destination;
        }

        private static string EnclosePathWithDoubleQuotes(string path)
        {
            // Quotes keep a path that contains spaces as one cmd argument.
            path = '"' + path + '"';
            return path;
        }

        public static void WaitProcessToDispose(string processName)
        {
            // Polls once a second until no process with this name is left. From the 21st poll on,
            // each round also kills the remaining processes through DisposeProcess. processName is
            // given without .exe, as GetProcessesByName expects.
            var count = 0;
            while (true)
            {
                count += 1;
                var processes = Process.GetProcessesByName(processName);
                if (processes.Length != 0)
                {
                    Thread.Sleep(1000);
                }
                else
                {
                    break;
                }
                if (count > 20)
                {
                    DisposeProcess(processName);
                }
            }
        }

        public static void DisposeProcess(string processName)
        {
            var processes = Process.GetProcessesByName(processName);
            // Repeats taskkill /F by image name, which ends every matching process, until the
            // process list shows none.
            while (processes.Length != 0)
            {
                // GetDirectoryName of a bare name is an empty string, which leaves the working
                // directory unset.
                ExecuteCommandAsAdmin("taskkill", " /F /IM " + EnclosePathWithDoubleQuotes(processName + ".exe"), Path.GetDirectoryName(processName));
                processes = Process.GetProcessesByName(processName);
            }
        }

        #endregion API

        #region Helper

        private static void ExecuteCommandAsAdmin(string command, string arguments, string workingDirectory = "")
        {
            try
            {
                using (Process p = new Process())
                {
                    // redirect the output
                    p.StartInfo.FileName = "cmd.exe";
                    p.StartInfo.CreateNoWindow = true;//Hide Window
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardInput = true;
                    p.StartInfo.RedirectStandardError = true;
                    // With an empty workingDirectory, the default, cmd starts in this process's
                    // current directory.
                    if (workingDirectory.Length > 0)
                    {
                        p.StartInfo.WorkingDirectory = workingDirectory;
                    }
                    p.StartInfo.Verb = "runas";
                    // /C makes cmd run the command and then exit. Callers begin arguments with a
                    // space, and cmd itself handles pipes such as echo f | xcopy.
                    p.StartInfo.Arguments = "/C " + command + arguments;
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                    p.Start();
                    // This blocks until cmd exits, so the copy or kill has finished when the
                    // caller continues. Any exception, including a failed start, is swallowed and
                    // the caller is not told.
                    p.WaitForExit();
                    p.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Helper

        public static string GetOSFriendlyName()
        {
            try
            {
                // Any exception from the registry reads or below gives an empty string.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (regKey == null)
                {
                    return string.Empty;
                }

                string productName = regKey.GetValue("ProductName") as string;
                string csdVersion = regKey.GetValue("CSDVersion") as string;
                if (!string.IsNullOrEmpty(productName))
                {
                    if (productName.StartsWith("Microsoft"))
                    {
                        productName = productName.Substring("Microsoft".Length).Trim();
                    }
                    // Example: ProductName Microsoft Foo with CSDVersion Service Pack 1 on a
                    // 64-bit OS gives Foo Service Pack 1 (x64), and with no CSDVersion it gives
                    // Foo (x64). Is64BitOperatingSystem reports the OS, not this process.
                    string arch = System.Environment.Is64BitOperatingSystem ? "x64" : "x86";
                    if (string.IsNullOrEmpty(csdVersion))
                    {
                        return $"{productName} ({arch})";
                    }
                    else
                    {
                        return $"{productName} {csdVersion} ({arch})";
                    }
                }

                // A missing or empty ProductName gives an empty string even when CSDVersion is
                // set.
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Get all the string type properties
        /// </summary>
        public static IEnumerable<FilePropertyIn> GetStringTypeProps(UpdateFilePropObject source)
        {
            // These filters are lazy: each enumeration reads source.FileProps again and sees its
            // current contents.
            return source.FileProps.Where(x => x.PropertyDataType.Equals(DataTypeEnum.String));
        }

        /// <summary>
        /// Get all the numeric type properties
        /// </summary>
        public static IEnumerable<FilePropertyIn> GetNumericTypeProps(UpdateFilePropObject source)
        {
            return source.FileProps.Where(x => x.PropertyDataType.Equals(DataTypeEnum.Numeric));
        }

        /// <summary>
        /// Get all the image type properties
        /// </summary>
        public static IEnumerable<FilePropertyIn> GetImageTypeProps(UpdateFilePropObject source)
        {
            return source.FileProps.Where(x => x.PropertyDataType.Equals(DataTypeEnum.Image));
        }

        /// <summary>
        /// Get all the date time type properties
        /// </summary>
        public static IEnumerable<FilePropertyIn> GetDateTimeTypeProps(UpdateFilePropObject source)
        {
            return source.FileProps.Where(x => x.PropertyDataType.Equals(DataTypeEnum.DateTime));
        }

        /// <summary>
        /// Get all the boolean type properties
        /// </summary>
        public static IEnumerable<FilePropertyIn> GetBoolTypeProps(UpdateFilePropObject source)
        {
            return source.FileProps.Where(x => x.PropertyDataType.Equals(DataTypeEnum.Bool));
        }

        public static IEnumerable<FilePropertyIn> ChangePropertyId(IEnumerable<FilePropertyIn> properties, string propertyId)
        {
            // properties is enumerated twice, by Count and by foreach, so a lazy query runs twice
            // and must yield the same items both times. The result keeps the input order.
            var newProps = new FilePropertyIn[properties.Count()];
            var count = 0;
            foreach (var prop in properties)
            {
                newProps[count] = ChangePropertyId(prop, propertyId);
                count += 1;
            }            
            return newProps;
        }

        public static FilePropertyIn ChangePropertyId(FilePropertyIn property, string propertyId)
        {
            // Builds a new property with the new id and the same set id, type and value, and
            // leaves the passed object unmodified.
            return new FilePropertyIn(
                 propId: propertyId,
                 propSetId: property.PropSetId,
                 propertyDataType: property.PropertyDataType,
                 value: property.Value);
        }

        #region Docker

        /// <summary>
        /// Test whether running in Docker
        /// </summary>
        private static bool InDocker
        {
            get
            {                
                // Both variables must match, ignoring case; an unset variable is null and fails
                // the comparison.
                return System.String.Equals(System.Environment.GetEnvironmentVariable("USERNAME"), "ContainerAdministrator", System.StringComparison.OrdinalIgnoreCase)
                    && System.String.Equals(System.Environment.GetEnvironmentVariable("USERDOMAIN"), "User Manager", System.StringComparison.OrdinalIgnoreCase);
            }
        }

        public static void CheckDocker(bool shouldBeInDocker)
        {
            if (shouldBeInDocker)
            {
                // Assert.Inconclusive throws, so the calling test stops here and is reported as
                // inconclusive, not failed.
                if (!InDocker)
                    Assert.Inconclusive("Test not meant to run outside Docker, skipping");
            }
            else
            {
                if (InDocker)
                    Assert.Inconclusive("Test not meant to run inside Docker, skipping");
            }
        }

        #endregion Docker
    }

    /// <summary>
    /// Public mutable fields let XmlSerializer write and read each pair, which the read-only Key
    /// and Value of KeyValuePair do not allow. XmlType keeps the XML type name
    /// SerializableKeyValuePair for every K and V.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "SerializableKeyValuePair")]
    public struct SerializableKeyValuePair<K, V>
    {
        public SerializableKeyValuePair(K k, V v)
        {
            Key = k;
            Value = v;
        }

        [XmlElement("Key")]
        public K Key;

        [XmlElement("Value")]
        public V Value;
    }
}
