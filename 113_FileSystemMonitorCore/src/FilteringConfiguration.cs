/*
 * Holds the configuration passed to the filter driver: folders to watch, global and per-process
 * settings, and the filter lists that decide which files count. MonitorFolder turns a rooted path
 * into a folder path plus a match pattern. Filters parses semicolon-separated strings into lists
 * and treats a lone "." entry as a switch that turns off files without an extension.
 * ProcessConfig.AppendGlobalProcessConfig merges the global interval and Filters into a process's
 * own objects in place, so use CloneHashSet first when the originals must stay untouched. Equality
 * ignores case, on MonitorPath for folders and on Name for process configs.
 */
namespace FileSystemMonitor.Core
{
    using String = NullableReferenceTypesSupport.String;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class MonitorFolder : ICloneable
    {
        #region ConstructorMethods

        // For Cloning..
        private MonitorFolder(string path, bool recurse, string monitorPath, IMonitoredObjectEventNotification callback)
        {
            // Takes all values as given, skipping the rooting check, the trailing-separator trim
            // and the file-to-folder step, so a clone keeps the original's MonitorPath exactly.
            Path = path;
            Recurse = recurse;
            MonitorPath = monitorPath;
            Callback = callback;
        }

        /// <summary>
        /// Queries the disk. A path with an extension counts as a file unless a directory of that
        /// name exists, so a not-yet-created "C:\Data\a.txt" is a file; a path without an extension
        /// counts as a file only if such a file exists.
        /// </summary>
        internal static bool IsPathFile(string path)
        {
            if (System.IO.Path.HasExtension(path))
            {
                return !Directory.Exists(path);// That means we are getting a file path.
            }

            return File.Exists(path);
        }

        /// <summary>
        /// Example: "C:\Data\" with recurse true gives Path "C:\Data" and MonitorPath "C:\Data*";
        /// "C:\Data\a.txt" gives Path "C:\Data", so passing a file watches its whole folder.
        /// </summary>
        public MonitorFolder(string path, bool recurse, IMonitoredObjectEventNotification callback)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            if (!System.IO.Path.IsPathRooted(path))
            {
                throw new ArgumentException("Path must be rooted.", "path");
            }

            // Trimming comes before the file test and before MonitorPath is built, so "C:\Data"
            // and "C:\Data\" give the same Path and compare equal.
            path = path.TrimEnd('\\');
            if (IsPathFile(path))
            {
                path = System.IO.Path.GetDirectoryName(path);
            }

            Path = path;
            Recurse = recurse;
            // The "*" suffix is all that tells a recursive folder from a non-recursive one in
            // Equals and GetHashCode.
            MonitorPath = Path + (Recurse ? "*" : string.Empty);
            Callback = callback;
        }

        #endregion ConstructorMethods

        #region PropertyMethods

        public string Path { get; protected set; }

        public bool Recurse { get; protected set; }

        public string MonitorPath { get; protected set; }

        public IMonitoredObjectEventNotification Callback { get; private set; }

        #endregion PropertyMethods

        #region BehaviorMethods

        /// <summary>
        /// Adding a separator to both sides stops a sibling from matching: "C:\Database\" doesn't
        /// start with "C:\Data\". "C:\Data\Sub" matches only with Recurse; without it only
        /// "C:\Data" itself matches. checkPath is not reduced to its folder, so a file inside a
        /// non-recursive folder returns false.
        /// </summary>
        public bool ContainsPath(string checkPath)
        {
            if (checkPath == null)
            {
                throw new ArgumentNullException("checkPath");
            }

            if (!System.IO.Path.IsPathRooted(checkPath))
            {
                throw new ArgumentException("Path must be rooted.", "checkPath");
            }

            checkPath = checkPath.TrimEnd('\\');
            checkPath += @"\";
            string thisPath = Path + @"\";

            bool contains = false;
            if (checkPath.StartsWith(thisPath, StringComparison.OrdinalIgnoreCase))
            {
                contains = true;

                if ((checkPath.Length > thisPath.Length) && !Recurse)
                {
                    contains = false;
                }
            }

            return contains;
        }

        #endregion BehaviorMethods

        #region OverridenMethods

        public override bool Equals(object obj)
        {
            MonitorFolder monitorFolder = obj as MonitorFolder;
            if (monitorFolder == null)
            {
                return false;
            }

            // The same folder added once recursive and once not gives two unequal entries, since
            // only one MonitorPath ends in "*".
            return monitorFolder.MonitorPath.Equals(MonitorPath, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(MonitorPath);

        #endregion OverridenMethods

        #region CloneSupport

        public object Clone()
        {
            return new MonitorFolder(Path, Recurse, MonitorPath, Callback);
        }

        #endregion CloneSupport
    }

    public class AutoSync : ICloneable
    {
        #region FieldMembers

        /// <summary>
        /// Null means no interval was given; IntervalMinutes then reports 20, and
        /// IsIntervalMinutesSet lets ProcessConfig tell that default from an explicit 20.
        /// </summary>
        private int? _IntervalMinutes = null;

        #endregion FieldMembers

        #region ConstructorMethods

        public AutoSync()
        {
        }

        public AutoSync(int intervalMinutes)
        {
            _IntervalMinutes = intervalMinutes;
        }

        #endregion ConstructorMethods

        #region PropertyMethods

        public int IntervalMinutes
        {
            get => _IntervalMinutes ?? 20;
            internal set => _IntervalMinutes = value;
        }

        internal bool IsIntervalMinutesSet => _IntervalMinutes.HasValue;

        #endregion PropertyMethods

        #region CloneSupport

        public object Clone()
        {
            // Copies the nullable field rather than the property, so an unset interval stays unset
            // in the clone instead of becoming an explicit 20.
            return new AutoSync
            {
                _IntervalMinutes = _IntervalMinutes
            };
        }

        #endregion CloneSupport
    }

    /// <summary>
    /// The casts to List&lt;string&gt; in the constructor and AppendFiltersConfig rely on every
    /// assignment to these list properties keeping a List&lt;string&gt;; any other IList type would
    /// make those casts throw.
    /// </summary>
    public class Filters : ICloneable
    {
        #region ConstructorMethods

        public Filters() : this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
        {
        }

        public Filters(string fileExtensions, string fileNames, string fileNameContains, string pathContains, string parentProcesses, string allowReadOfNonDownloadableFileExtensions)
        {
            FileExtensions = ConvertStringToList(fileExtensions);
            FileNames = ConvertStringToList(fileNames);
            FileNameContains = ConvertStringToList(fileNameContains);
            PathContains = ConvertStringToList(pathContains);
            ParentProcesses = ConvertStringToList(parentProcesses);
            AllowReadOfNonExistentFileExtensions = ConvertStringToList(allowReadOfNonDownloadableFileExtensions);
            FilterNoExtensionIdentifier((List<string>)AllowReadOfNonExistentFileExtensions);

            // A "." among the extensions turns off files without an extension: ".txt;.;.doc" gives
            // [".txt", ".doc"] and false, while an empty string gives an empty list and true.
            AllowFilesWithoutExtension = !FilterNoExtensionIdentifier((List<string>)FileExtensions);
        }

        #endregion ConstructorMethods

        #region PropertyMethods

        public IList<string> FileExtensions { get; private set; }

        public IList<string> FileNames { get; private set; }

        public IList<string> FileNameContains { get; private set; }

        public IList<string> PathContains { get; private set; }

        public IList<string> ParentProcesses { get; private set; }

        public IList<string> AllowReadOfNonExistentFileExtensions { get; private set; }

        public bool AllowFilesWithoutExtension { get; private set; }

        #endregion PropertyMethods

        #region BehaviorMethods

        /// <summary>
        /// The clone gets its own copies of the lists, so AppendFiltersConfig on one leaves the
        /// other's lists unchanged.
        /// </summary>
        public object Clone() => new Filters
        {
            FileExtensions = new List<string>(FileExtensions),
            FileNames = new List<string>(FileNames),
            FileNameContains = new List<string>(FileNameContains),
            PathContains = new List<string>(PathContains),
            ParentProcesses = new List<string>(ParentProcesses),
            AllowReadOfNonExistentFileExtensions = new List<string>(AllowReadOfNonExistentFileExtensions),
            AllowFilesWithoutExtension = AllowFilesWithoutExtension
        };

        /// <summary>
        /// Merges another set into this one in place. In each list this object's entries come
        /// first, then the other's, and Distinct without case keeps the first spelling, so [".TXT"]
        /// plus [".txt", ".doc"] gives [".TXT", ".doc"]. A null argument changes nothing.
        /// </summary>
        public void AppendFiltersConfig(Filters filterConfig)
        {
            if (filterConfig == null)
            {
                return;
            }

            ((List<string>)FileExtensions).AddRange(filterConfig.FileExtensions);
            var _FileExtensions = new List<string>();
            _FileExtensions.AddRange(FileExtensions.Distinct(StringComparer.OrdinalIgnoreCase));
            FileExtensions = _FileExtensions;
            var noExtensionMatch = FilterNoExtensionIdentifier((List<string>)FileExtensions);

            // Can only go from true to false: it stays true only if both sets allow files without
            // an extension and no "." is left in the merged extensions.
            if (AllowFilesWithoutExtension && (noExtensionMatch || !filterConfig.AllowFilesWithoutExtension))
            {
                AllowFilesWithoutExtension = false;
            }

            ((List<string>)FileNames).AddRange(filterConfig.FileNames);
            var _FileNames = new List<string>();
            _FileNames.AddRange(FileNames.Distinct(StringComparer.OrdinalIgnoreCase));
            FileNames = _FileNames;

            ((List<string>)FileNameContains).AddRange(filterConfig.FileNameContains);
            var _FileNameContains = new List<string>();
            _FileNameContains.AddRange(FileNameContains.Distinct(StringComparer.OrdinalIgnoreCase));
            FileNameContains = _FileNameContains;

            ((List<string>)PathContains).AddRange(filterConfig.PathContains);
            var _PathContains = new List<string>();
            _PathContains.AddRange(PathContains.Distinct(StringComparer.OrdinalIgnoreCase));
            PathContains = _PathContains;

            ((List<string>)ParentProcesses).AddRange(filterConfig.ParentProcesses);
            var _ParentProcesses = new List<string>();
            _ParentProcesses.AddRange(ParentProcesses.Distinct(StringComparer.OrdinalIgnoreCase));
            ParentProcesses = _ParentProcesses;

            ((List<string>)AllowReadOfNonExistentFileExtensions).AddRange(filterConfig.AllowReadOfNonExistentFileExtensions);
            var _AllowReadOfNonExistentFileExtensions = new List<string>();
            _AllowReadOfNonExistentFileExtensions.AddRange(AllowReadOfNonExistentFileExtensions.Distinct(StringComparer.OrdinalIgnoreCase));
            AllowReadOfNonExistentFileExtensions = _AllowReadOfNonExistentFileExtensions;
            FilterNoExtensionIdentifier((List<string>)AllowReadOfNonExistentFileExtensions);
        }

        /// <summary>
        /// Splits on ';', drops empty and whitespace-only pieces and trims the rest, so " .txt ;
        /// ;.doc" gives [".txt", ".doc"]; null or blank input gives an empty list, never null.
        /// </summary>
        internal static IList<string> ConvertStringToList(string input)
        {
            var inputList = new List<string>();
            if (!String.IsNullOrWhiteSpace(input))
            {
                var inputArray = input.Split(';');
                inputList.AddRange(
                    from p in inputArray
                    where !String.IsNullOrWhiteSpace(p)
                          && !inputList.Contains(p, StringComparer.OrdinalIgnoreCase)
                    select p.Trim()
                );
            }

            return inputList;
        }

        /// <summary>
        /// Removes every entry exactly equal to "." from the list passed in and reports whether any
        /// was removed; the match is ordinal, so only an already trimmed "." counts.
        /// </summary>
        internal static bool FilterNoExtensionIdentifier(List<string> inputExtensionList)
        {
            return (inputExtensionList.RemoveAll(ext => ext.Equals(".")) > 0);
        }

        #endregion BehaviorMethods
    }

    public partial class GlobalProcessConfig : ICloneable
    {
        #region ConstructorMethods

        /// <summary>
        /// Passes null for both the AutoSync and the Filters argument; Clone and
        /// AppendGlobalProcessConfig each check both parts for null before use.
        /// </summary>
        public GlobalProcessConfig() : this(null, null)
        {
        }

        #endregion ConstructorMethods

        #region PropertyMethods

        public AutoSync AutoSyncInfo { get; private set; }

        public Filters FiltersConfigInfo { get; private set; }

        #endregion PropertyMethods

        #region CloneSupport

        public object Clone()
        {
            return new GlobalProcessConfig(AutoSyncInfo == null ? null : AutoSyncInfo.Clone() as AutoSync,
                FiltersConfigInfo == null ? null : FiltersConfigInfo.Clone() as Filters);
        }

        #endregion CloneSupport
    }

    public sealed class ProcessConfig : ICloneable
    {
        #region ConstructorMethods
        public ProcessConfig(
            string name,
            bool enableEvents,
            bool keepsFilesOpen,
            AutoSync autoSync,
            SyncOnOpen syncOnOpen,
            Filters filtersConfig,
            ProcessVersion processVersion,
            bool suppressLockNotification,
            bool silentSync
        )
        {
            Name = name;
            EnableEvents = enableEvents;
            KeepsFilesOpen = keepsFilesOpen;

            // Null parts are replaced with defaults, so a new config never holds a null part; a
            // null autoSync becomes an unset interval that can later take the global one.
            AutoSyncInfo = autoSync ?? new AutoSync();
            SyncOnOpenInfo = syncOnOpen ?? new SyncOnOpen();
            FiltersConfigInfo = filtersConfig ?? new Filters();
            ProcessVersionInfo = processVersion ?? new ProcessVersion();
            SuppressLockNotification = suppressLockNotification;
            SilentSync = silentSync;
        }
        #endregion ConstructorMethods

        #region PropertyMethods
        public string Name { get; }

        public bool EnableEvents { get; }

        public bool KeepsFilesOpen { get; }

        public AutoSync AutoSyncInfo { get; }

        public SyncOnOpen SyncOnOpenInfo { get; }

        public Filters FiltersConfigInfo { get; private set; }

        public ProcessVersion ProcessVersionInfo { get; }

        public bool SuppressLockNotification { get; }

        public bool SilentSync { get; }

        #endregion PropertyMethods

        #region BehaviorMethods
        /// <summary>
        /// Returns a new set of clones, empty when the input is null, so merging global settings
        /// into the output leaves the input's AutoSync and Filters objects untouched. Clones whose
        /// names differ only in case collapse into one entry.
        /// </summary>
        public static HashSet<ProcessConfig> CloneHashSet(HashSet<ProcessConfig> inputHashSet)
        {
            var output = new HashSet<ProcessConfig>();
            if (inputHashSet != null)
            {
                foreach(var pConfig in inputHashSet)
                {
                    output.Add((ProcessConfig)pConfig.Clone());
                }
            }

            return output;
        }

        /// <summary>
        /// Fills this config from the global one in place. The interval is copied only when this
        /// process has none: unset plus global 5 gives 5, own 10 stays 10, and unset plus a global
        /// AutoSync without an interval gives an explicit 20. Filters merge with this process's
        /// entries first.
        /// </summary>
        public void AppendGlobalProcessConfig(GlobalProcessConfig globalProcessConfig)
        {
            if (globalProcessConfig == null)
            {
                return;
            }

            if (globalProcessConfig.AutoSyncInfo != null
                && !AutoSyncInfo.IsIntervalMinutesSet)
            {
                AutoSyncInfo.IntervalMinutes = globalProcessConfig.AutoSyncInfo.IntervalMinutes;
            }

            if (globalProcessConfig.FiltersConfigInfo != null)
            {
                if (FiltersConfigInfo == null)
                {
                    FiltersConfigInfo = new Filters();
                }

                FiltersConfigInfo.AppendFiltersConfig(globalProcessConfig.FiltersConfigInfo);
            }
        }

        // OverridenMethods
        public override bool Equals(object obj)
        {
            ProcessConfig processConfig = obj as ProcessConfig;
            if (processConfig == null)
            {
                return false;
            }

            // Only Name counts, so configs with different settings named "app.exe" and "APP.EXE"
            // are equal, and a HashSet keeps the first one added.
            return string.Equals(processConfig.Name, Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The hash ignores the case of Name as Equals does, so names differing only in case land
        /// in the same bucket.
        /// </summary>
        public override int GetHashCode() => Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Name);

        #endregion BehaviorMethods


        #region CloneSupport
        public object Clone()
        {
            return new ProcessConfig(
                Name,
                EnableEvents,
                KeepsFilesOpen,
                (AutoSyncInfo?.Clone() as AutoSync),
                (SyncOnOpenInfo?.Clone() as SyncOnOpen),
                (FiltersConfigInfo?.Clone() as Filters),
                (ProcessVersionInfo?.Clone() as ProcessVersion),
                SuppressLockNotification,
                SilentSync
            );
        }
        #endregion CloneSupport

        #region ChildClasses
        public class SyncOnOpen : ICloneable
        {
            /// <summary>
            /// Base setting; OppositeEnabledExtensions lists extensions for which the opposite of
            /// this value applies.
            /// </summary>
            bool _isEnabled;
            public SyncOnOpen(bool isEnabled, string oppositeEnabledExtensions, bool preparedFilesOnly, bool allowDownloadOfAlreadyOpenedFile, bool fileExtensionRequired, EaseFilter.WinData.DesiredAccess[] requiredDesiredAccess, EaseFilter.WinData.ShareAccess[] requiredShareAccess)
            {
                _isEnabled = isEnabled;
                OppositeEnabledExtensions = oppositeEnabledExtensions;
                OppositeEnabledExtensionsList = Filters.ConvertStringToList(oppositeEnabledExtensions);
                PreparedFilesOnly = preparedFilesOnly;
                AllowDownloadOfAlreadyOpenedFile = allowDownloadOfAlreadyOpenedFile;
                FileExtensionRequired = fileExtensionRequired;
                RequiredDesiredAccess = requiredDesiredAccess;
                RequiredShareAccess = requiredShareAccess;
            }

            public SyncOnOpen() : this(true, null, false, false, false, null, null)
            {
            }

            public string OppositeEnabledExtensions { get; private set; }
            public IList<string> OppositeEnabledExtensionsList { get; private set; }
            public bool PreparedFilesOnly { get; private set; }
            public bool AllowDownloadOfAlreadyOpenedFile { get; private set; }
            public bool FileExtensionRequired { get; private set; }
            public EaseFilter.WinData.DesiredAccess[] RequiredDesiredAccess { get; private set; }
            public EaseFilter.WinData.ShareAccess[] RequiredShareAccess { get; private set; }

            /// <summary>
            /// True when the base setting is on or any extension flips it, since a disabled base
            /// still syncs the listed extensions.
            /// </summary>
            public bool ConfiguredToSync()
            {
                return _isEnabled || OppositeEnabledExtensionsList.Any();
            }

            /// <summary>
            /// Example: enabled with [".tmp"], "C:\a\b.tmp" gives false and "C:\a\b.doc" true;
            /// disabled with the same list gives the reverse. Path.GetExtension includes the dot,
            /// so list entries need it too.
            /// </summary>
            public bool SyncFileOnOpen(string file)
            {
                bool syncOnOpen = _isEnabled;
                if (OppositeEnabledExtensionsList.Any() 
                    && MonitorFolder.IsPathFile(file))
                {
                    string extension = Path.GetExtension(file);
                    if (OppositeEnabledExtensionsList.Contains(extension, StringComparer.OrdinalIgnoreCase))
                    {
                        syncOnOpen = !syncOnOpen;
                    }
                }

                return syncOnOpen;
            }

            public object Clone()
            {
                // The access arrays are passed by reference, so the clone shares them with this
                // object.
                return new SyncOnOpen(
                    _isEnabled,
                    OppositeEnabledExtensions,
                    PreparedFilesOnly,
                    AllowDownloadOfAlreadyOpenedFile,
                    FileExtensionRequired,
                    RequiredDesiredAccess,
                    RequiredShareAccess
                );
            }
        }

        /// <summary>
        /// Holds no state, so Clone only needs to make a new instance.
        /// </summary>
        public class ProcessVersion : ICloneable
        {
            public object Clone()
            {
                return new ProcessVersion();
            }
        }
        #endregion ChildClasses
    }
}
