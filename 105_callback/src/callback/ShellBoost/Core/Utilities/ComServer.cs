/*
 * Wraps one COM class registration under HKEY_CLASSES_ROOT\CLSID\{clsid} and reads its settings on
 * demand, alongside static helpers that write and remove per-user or machine-wide registrations.
 * The constructor records which registry views hold the class. OpenClassIdKey uses those two flags
 * to pick the view that every instance property reads through. Properties cache nothing: each
 * access opens and disposes a key, so values follow the live registry. Static readers such as
 * GetValue, GetValueAsGuid and GetClassesRootValue turn raw registry values into typed results,
 * with defaults for missing keys.
 */
namespace callback.ShellBoost.Core.Utilities {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Path = System.IO.Path;
    using callback.ShellBoost.Core.WindowsShell;
    using ShellN;
    using Microsoft.Win32;
    using System.Runtime.InteropServices;
    /// <summary>
    /// ComServer.
    /// </summary>
    public partial class ComServer {

        /// <summary>
        /// On a 64-bit OS both views are checked. Otherwise only the default view is checked, and
        /// its result goes into InRegistry32 while InRegistry64 stays false. For example, a class
        /// present only in the 32-bit view of 64-bit Windows gives InRegistry32 true and
        /// InRegistry64 false.
        /// </summary>
        public ComServer(Guid clsid) {
            ClassId = clsid;
            if (Environment.Is64BitOperatingSystem) {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64)) {
                    using (var subkey = key.OpenSubKey(Path.Combine("CLSID", ClassId.ToString("B")))) {
                        InRegistry64 = subkey != null;
                    }
                }
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32)) {
                    using (var subkey = key.OpenSubKey(Path.Combine("CLSID", ClassId.ToString("B"))))
                        InRegistry32 = subkey != null;
                }
            } else {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(Path.Combine("CLSID", ClassId.ToString("B")))) {
                    InRegistry32 = key != null;
                }
            }
        }

        public Guid ClassId {
            get;
        }

        /// <summary>
        /// When both flags are false, no CLSID key was found in either view, and FromClsid uses
        /// this to return null.
        /// </summary>
        public bool InRegistry => InRegistry64 || InRegistry32;

        /// <summary>
        /// true: located in the 32bit section of the registry, false: otherwise
        /// </summary>
        public bool InRegistry32 { get; }

        /// <summary>
        /// true: located in the 64bit section of the registry, false: otherwise
        /// </summary>
        public bool InRegistry64 { get; }

        /// <summary>
        /// Returns the unnamed default value of the class key, or null when the key is missing or
        /// the value is not a string.
        /// </summary>
        public string DisplayName {
            get {
                using (var subkey = OpenClassIdKey()) {
                    return subkey?.GetValue(null) as string;
                }
            }
        }

        /// <summary>
        /// Builds the path from the class id alone, without checking which view holds the class.
        /// </summary>
        public string RegeditPath => Path.Combine(@"Computer\HKEY_CLASSES_ROOT\CLSID", ClassId.ToString("B"));

        /// <summary>
        /// Passes the raw DisplayName to LoadIndirectString with a 1024 capacity. InfoTipString,
        /// LocalizedStringString, FriendlyTypeNameString and NoOpenString do the same for their
        /// values.
        /// </summary>
        public string DisplayNameString
            => ShellUtilities.LoadIndirectString(DisplayName, 1024);

        public string InfoTip {
            get {
                using (var subkey = OpenClassIdKey()) {
                    return subkey?.GetValue("InfoTip") as string;
                }
            }
        }

        public string InfoTipString
            => ShellUtilities.LoadIndirectString(InfoTip, 1024);

        public string LocalizedString {
            get {
                using (var subkey = OpenClassIdKey()) {
                    return subkey?.GetValue("LocalizedString") as string;
                }
            }
        }

        public string LocalizedStringString
            => ShellUtilities.LoadIndirectString(LocalizedString, 1024);

        /// <summary>
        /// A presence test: only whether the subkey exists matters, not what it contains.
        /// Programmable and Insertable follow the same rule.
        /// </summary>
        public bool IsShellFolder {
            get {
                using (var subkey = OpenClassIdKey("ShellFolder")) {
                    return subkey != null;
                }
            }
        }

        public bool Programmable {
            get {
                using (var subkey = OpenClassIdKey("Programmable")) {
                    return subkey != null;
                }
            }
        }

        public bool Insertable {
            get {
                using (var subkey = OpenClassIdKey("Insertable")) {
                    return subkey != null;
                }
            }
        }

        /// <summary>
        /// Only a DWORD value, which RegistryKey returns as int, is used. A missing key, a missing
        /// value or another type such as a string gives 0.
        /// </summary>
        public int SortOrderIndex {
            get {
                using (RegistryKey subKey = OpenClassIdKey()) {
                    if (subKey == null)
                        return 0;
                    var value = subKey.GetValue("SortOrderIndex");
                    if (value is int result)
                        return result;
                    return 0;
                }
            }
        }

        /// <summary>
        /// Default: <see cref="SHDID.SHDID_UNKNOWN"/>.
        /// </summary>
        public SHDID DescriptionID {
            // Falls back to SHDID_UNKNOWN on the same cases as SortOrderIndex. An int is cast
            // straight to SHDID, so numbers outside the enum's named members pass through
            // unchanged.
            get {
                using (RegistryKey subKey = OpenClassIdKey()) {
                    if (subKey == null)
                        return SHDID.SHDID_UNKNOWN;
                    var value = subKey.GetValue("DescriptionID");
                    if (value is int result)
                        return (SHDID)result;
                    return SHDID.SHDID_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// AppId is a named value on the class key itself, while TreatAs and the properties after
        /// it read the default value of a subkey.
        /// </summary>
        public Guid? AppId => GetValueAsGuid("AppId");

        public Guid? TreatAs => GetKeyDefaultValueAsGuid("TreatAs");

        public Guid? AutoConvertTo => GetKeyDefaultValueAsGuid("AutoConvertTo");

        public Guid? TypeLib => GetKeyDefaultValueAsGuid("TypeLib");

        public Guid? PersistentHandler => GetKeyDefaultValueAsGuid("PersistentHandler");

        public Guid? DropHandler => GetKeyDefaultValueAsGuid(@"shellex\DropHandler");

        public Guid? PropertyHandler => GetKeyDefaultValueAsGuid(@"shellex\PropertyHandler");

        public Guid? IconHandler => GetKeyDefaultValueAsGuid(@"shellex\IconHandler");

        /// <summary>
        /// For these four properties, the shellex subkey is named by the interop interface's GUID
        /// in braces form.
        /// </summary>
        public Guid? ShellLink => GetKeyDefaultValueAsGuid(@"shellex\" + typeof(IShellLinkW).GUID.ToString("B"));

        public Guid? ThumbnailProvider => GetKeyDefaultValueAsGuid(@"shellex\" + typeof(IThumbnailProvider).GUID.ToString("B"));

        public Guid? PreviewHandler => GetKeyDefaultValueAsGuid(@"shellex\" + typeof(IPreviewHandler).GUID.ToString("B"));

        public Guid? QueryInfo => GetKeyDefaultValueAsGuid(@"shellex\" + typeof(IQueryInfo).GUID.ToString("B"));

        /// <summary>
        /// Each pair is (subkey name parsed as a GUID, that subkey's default value parsed as a
        /// GUID); GetSubKeyGuidPairs describes what gets skipped.
        /// </summary>
        public IReadOnlyList<Tuple<Guid, Guid>> PersistentAddinsRegistered => GetSubKeyGuidPairs("PersistentAddinsRegistered");

        /// <summary>
        /// Reads the default value of the ProgId subkey and passes it through Nullify. Version and
        /// VersionIndependentProgID read their own subkeys the same way.
        /// </summary>
        public string ProgId {
            get {
                using (RegistryKey subkey = OpenClassIdKey("ProgId")) {
                    return (subkey?.GetValue(null) as string).Nullify();
                }
            }
        }

        public string Version {
            get {
                using (RegistryKey subkey = OpenClassIdKey("Version")) {
                    return (subkey?.GetValue(null) as string).Nullify();
                }
            }
        }

        public string VersionIndependentProgID {
            get {
                using (RegistryKey subkey = OpenClassIdKey("VersionIndependentProgID")) {
                    return (subkey?.GetValue(null) as string).Nullify();
                }
            }
        }

        /// <summary>
        /// Order of preference is the InProcServer32 default, then LocalServerPath, then
        /// mscoree.dll when InProcServer32 names a .NET Class. The last case applies only when the
        /// InProcServer32 default gives null after Nullify, because a set default returns first.
        /// </summary>
        public string ServerPath {
            get {
                string path = InProcServerPath.Nullify();
                if (path != null)
                    return path;
                path = LocalServerPath.Nullify();
                if (path != null)
                    return path;
                string dotNetClass = DotNetClass;
                if (dotNetClass != null)
                    return "mscoree.dll";
                return null;
            }
        }

        /// <summary>
        /// Reads the default value of InProcServer32. ThreadingModel, DotNetAssembly, DotNetClass
        /// and RuntimeVersion read named values from the same subkey, which
        /// RegisterNetFrameworkInprocessComObject writes.
        /// </summary>
        public string InProcServerPath {
            get {
                using (RegistryKey subkey = OpenClassIdKey("InProcServer32")) {
                    return subkey?.GetValue(null) as string;
                }
            }
        }

        public string InProcHandlerPath {
            get {
                using (RegistryKey subkey = OpenClassIdKey("InprocHandler32")) {
                    return subkey?.GetValue(null) as string;
                }

            }
        }

        /// <summary>
        /// May be a command line with place holders like %CWD%, or %1.
        /// </summary>
        public string LocalServerPath {
            // LocalServer32 takes precedence: if that subkey exists, its default value is returned
            // even when it is null. LocalServer is consulted only when LocalServer32 is missing.
            get {
                using (RegistryKey subkey = OpenClassIdKey("LocalServer32")) {
                    if (subkey != null)
                        return subkey?.GetValue(null) as string;
                }
                using (RegistryKey subkey = OpenClassIdKey("LocalServer")) {
                    if (subkey != null)
                        return subkey?.GetValue(null) as string;
                }
                return null;
            }
        }

        public string ThreadingModel {
            get {
                using (RegistryKey subkey = OpenClassIdKey("InProcServer32")) {
                    return subkey?.GetValue("ThreadingModel") as string;
                }
            }
        }

        public string DotNetAssembly {
            get {
                using (RegistryKey subkey = OpenClassIdKey("InProcServer32")) {
                    return subkey?.GetValue("Assembly") as string;
                }
            }
        }

        public string DotNetClass {
            get {
                using (RegistryKey subkey = OpenClassIdKey("InProcServer32")) {
                    return subkey?.GetValue("Class") as string;
                }
            }
        }

        public string RuntimeVersion {
            get {
                using (RegistryKey subkey = OpenClassIdKey("InProcServer32")) {
                    return subkey?.GetValue("RuntimeVersion") as string;
                }
            }
        }

        /// <summary>
        /// Gets full path of file (e.g. c:\file or \\machine\share\file) to be used for displaying this item if it is the file item and path to an icon resource normally in the format shell32.dll,-73 or to path of an icon file.
        /// </summary>
        public string DefaultIcon {
            get {
                using (RegistryKey subkey = OpenClassIdKey("DefaultIcon")) {
                    return subkey?.GetValue(null) as string;
                }
            }
        }

        public string ToolBoxBitmap32 {
            get {
                using (RegistryKey subkey = OpenClassIdKey("ToolBoxBitmap32")) {
                    return subkey?.GetValue(null) as string;
                }
            }
        }

        /// <summary>
        /// Conversions.ChangeType converts the raw value to the flags enum, with FTA_None as the
        /// fallback.
        /// </summary>
        public FILETYPEATTRIBUTEFLAGS EditFlags {
            get {
                using (RegistryKey subkey = OpenClassIdKey()) {
                    return GetValue(subkey, "EditFlags", FILETYPEATTRIBUTEFLAGS.FTA_None);
                }
            }
        }

        /// <summary>
        /// Specifies that the file type's filename extension (normally .something) should never be displayed, regardless of the Advanced File Options setting in Control Panel.
        /// </summary>
        public bool NeverShowExt {
            // Through GetValue<bool>, any string value, even an empty one, reads as true, and a
            // null key yields false. AlwaysShowExt behaves the same way.
            get {
                using (RegistryKey subkey = OpenClassIdKey()) {
                    return GetValue(subkey, "NeverShowExt", false);
                }
            }
        }

        /// <summary>
        /// Specifies that the file type's filename extension (normally .something) should always be displayed by windows shell.  This overrides any user configuration. (If the user has set the Do Not Show File Extensions for Known File Types user option, the value takes precedence.)
        /// </summary>
        public bool AlwaysShowExt {
            get {
                using (RegistryKey subkey = OpenClassIdKey()) {
                    return GetValue(subkey, "AlwaysShowExt", false);
                }
            }
        }

        /// <summary>
        /// A text or indirect string (e.g. "@shell32.dll,-8975") name to use to display as the 'Type of File' for this item.
        /// </summary>
        public string FriendlyTypeName {
            get {
                using (RegistryKey subkey = OpenClassIdKey()) {
                    return GetValue<string>(subkey, "FriendlyTypeName", null);
                }
            }
        }

        public string FriendlyTypeNameString
            => ShellUtilities.LoadIndirectString(FriendlyTypeName, 1024);

        /// <summary>
        /// The text to use when an item of this type can not be opened.
        /// </summary>
        public string NoOpen {
            get {
                using (RegistryKey subkey = OpenClassIdKey()) {
                    return GetValue<string>(subkey, "NoOpen", null);
                }
            }
        }

        /// <summary>
        /// If <c>1</c> then the file will be executed in the parent process instead of its own process.
        /// </summary>
        public bool DisableProcessIsolation {
            get {
                using (RegistryKey subkey = OpenClassIdKey()) {
                    // Any nonzero value counts as set, so for example 2 gives true.
                    return GetValue<int>(subkey, "DisableProcessIsolation", 0) != 0;
                }
            }
        }

        public string NoOpenString
             => ShellUtilities.LoadIndirectString(NoOpen, 1024);

        /// <summary>
        /// Reads the CLSID named value under the Instance subkey. A missing key, a non-string value
        /// or text that Guid.TryParse rejects each give null.
        /// </summary>
        public Guid? InstanceClsid {
            get {
                using (RegistryKey subkey = OpenClassIdKey("Instance")) {
                    if (subkey == null)
                        return null;
                    var value = subkey.GetValue("CLSID") as string;
                    if (value == null)
                        return null;
                    if (!Guid.TryParse(value, out Guid result))
                        return null;
                    return result;
                }
            }
        }

        /// <summary>
        /// Collects every value under Instance\InitPropertyBag with case-insensitive names,
        /// including the unnamed default value if one is set. An absent subkey yields an empty
        /// dictionary.
        /// </summary>
        public IReadOnlyDictionary<string, object> InstanceInitPropertyBagValues {
            get {
                var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                using (RegistryKey subkey = OpenClassIdKey(@"Instance\InitPropertyBag")) {
                    if (subkey != null) {
                        foreach (var valueName in subkey.GetValueNames()) {
                            result[valueName] = subkey.GetValue(valueName);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Unlike InstanceInitPropertyBagValues, this skips the unnamed default value, which
        /// DisplayName already exposes.
        /// </summary>
        public IReadOnlyDictionary<string, object> Values {
            get {
                var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                using (RegistryKey subkey = OpenClassIdKey()) {
                    if (subkey != null) {
                        foreach (var valueName in subkey.GetValueNames()) {
                            if (string.IsNullOrEmpty(valueName))
                                continue;
                            result[valueName] = subkey.GetValue(valueName);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Exceptions from resolving each string are swallowed, so a broken resource reference
        /// falls through to the next candidate. The final fallback is the class id in braces form.
        /// </summary>
        public virtual string ResolvedDisplayName {
            get {
                try {
                    string localizedString = LocalizedStringString.Nullify();
                    if (localizedString != null)
                        return localizedString;
                } catch {
                    // ignored
                }
                try {
                    string displayName = DisplayNameString.Nullify();
                    if (displayName != null)
                        return displayName;
                } catch {
                    // ignored
                }
                return ClassId.ToString("B");
            }
        }

        /// <summary>
        /// Gets the image from the DefaultIcon registry value, even if not a *Shell item.
        /// </summary>
        /// <returns>Image.</returns>
        public IReadOnlyList<Bitmap> GetDefaultIconAsBitmaps() {
            // Returns an empty array when there is no DefaultIcon value or when
            // ParseIconLocationPath yields a blank path. Otherwise the parsed index and path go to
            // IconUtilities.LoadIcons.
            string icon = DefaultIcon.Nullify();
            if (icon == null)
                return Array.Empty<Bitmap>();
            int iconIndex = ShellUtilities.ParseIconLocationPath(icon, out string path);
            if (string.IsNullOrWhiteSpace(path))
                return Array.Empty<Bitmap>();
            return IconUtilities.LoadIcons(path, iconIndex);
        }

        /// <summary>
        /// Uses the same order as ResolvedDisplayName but on the raw registry strings, so no
        /// indirect string is loaded and no exception is caught.
        /// </summary>
        public override string ToString() {
            string result = LocalizedString.Nullify();
            if (result == null)
                result = DisplayName.Nullify();
            if (result == null)
                result = ClassId.ToString("B");
            return result;
        }

        /// <summary>
        /// Subkey names that are not GUIDs are skipped, and the list keeps the order that
        /// GetSubKeyNames returns.
        /// </summary>
        public IReadOnlyList<Guid> ImplementedCategories {
            get {
                var result = new List<Guid>();
                using (RegistryKey subkey = OpenClassIdKey(@"Implemented Categories")) {
                    if (subkey != null) {
                        foreach (var subKeyName in subkey.GetSubKeyNames()) {
                            if (Guid.TryParse(subKeyName, out Guid id)) {
                                result.Add(id);
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Chooses the registry view by process bitness. A 32-bit process opens the 64-bit view
        /// when the class is there, and a 64-bit process opens the 32-bit view when the class is
        /// only there. Otherwise it uses the process's default view. The caller disposes the key, which
        /// may be null.
        /// </summary>
        public virtual RegistryKey OpenClassIdKey(string path = null, bool writable = false) {
            // For example, path "InProcServer32" gives CLSID\{clsid}\InProcServer32, while a null
            // or whitespace path opens the class key itself.
            string keyPath;
            if (string.IsNullOrWhiteSpace(path)) {
                keyPath = Path.Combine("CLSID", ClassId.ToString("B"));
            } else {
                keyPath = Path.Combine("CLSID", ClassId.ToString("B"), path);
            }
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one.
            if (InRegistry64 && IntPtr.Size == 4) {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64)) {
                    return key.OpenSubKey(keyPath, writable);
                }
            } else if (InRegistry32 && !InRegistry64 && IntPtr.Size == 8) {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32)) {
                    return key.OpenSubKey(keyPath, writable);
                }
            } else {
                return Registry.ClassesRoot.OpenSubKey(keyPath, writable);
            }
        }

        /// <summary>
        /// Only the first view that has the key is read. If that key's value fails conversion,
        /// defaultValue is returned without trying the 32-bit view. For bool, any string value
        /// counts as true, so a string "0" yields true.
        /// </summary>
        public static T GetClassesRootValue<T>(string path, string valueName = null, T defaultValue = default) {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            foreach (var key in EnumerateClassesRootKeys(path)) {
                if (key == null)
                    continue;
                using (key) {
                    var value = key.GetValue(valueName);
                    if (typeof(T) == typeof(bool) && value is string)
                        return (T)(object)true;
                    if (Conversions.TryChangeType(value, out T result))
                        return result;
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// A null key returns defaultValue directly. Otherwise the same string-to-true rule applies
        /// for bool, and Conversions.ChangeType handles every other case with defaultValue as the
        /// fallback.
        /// </summary>
        public static T GetValue<T>(RegistryKey key, string valueName = null, T defaultValue = default) {
            if (key == null)
                return defaultValue;
            var value = key.GetValue(valueName);
            if (typeof(T) == typeof(bool) && value is string)
                return (T)(object)true;
            return Conversions.ChangeType(value, defaultValue);
        }

        /// <summary>
        /// Reads a named value on the class key itself, or its default value when valueName is
        /// null, in the view that OpenClassIdKey chooses.
        /// </summary>
        protected Guid? GetValueAsGuid(string valueName = null) {
            using (RegistryKey subkey = OpenClassIdKey()) {
                return GetValueAsGuid(subkey, valueName);
            }
        }

        /// <summary>
        /// Reads the default value of a subkey of the class key. A missing subkey gives null
        /// through the null-key check in the static GetValueAsGuid.
        /// </summary>
        protected Guid? GetKeyDefaultValueAsGuid(string keyName) {
            if (keyName == null)
                throw new ArgumentNullException(nameof(keyName));
            using (RegistryKey key = OpenClassIdKey(keyName)) {
                return GetValueAsGuid(key);
            }
        }

        /// <summary>
        /// As in GetClassesRootValue, only the first view with the key is consulted, so an
        /// unparseable value there returns null even if the other view holds a GUID.
        /// </summary>
        public static Guid? GetClassesRootValueAsGuid(string path, string valueName = null) {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            foreach (var key in EnumerateClassesRootKeys(path)) {
                if (key == null)
                    continue;
                using (key) {
                    return GetValueAsGuid(key, valueName);
                }
            }
            return default;
        }

        /// <summary>
        /// Returns null for a null key, a missing or non-string value, or text that Guid.TryParse
        /// rejects. Braces are optional in the text.
        /// </summary>
        public static Guid? GetValueAsGuid(RegistryKey key, string valueName = null) {
            if (key == null)
                return default;
            string value = key.GetValue(valueName) as string;
            if (value == null)
                return default;
            if (!Guid.TryParse(value, out Guid result))
                return default;
            return result;
        }

        /// <summary>
        /// Gets the sub keys and creates a list of Guid from the clsids. (e.g. PersistentAddinsRegistered)
        /// </summary>
        protected IReadOnlyList<Tuple<Guid, Guid>> GetSubKeyGuidPairs(string keyName) {
            if (keyName == null)
                throw new ArgumentNullException(nameof(keyName));
            // Leaves out subkeys whose names are not GUIDs and subkeys whose default value is not
            // a GUID string.
            var result = new List<Tuple<Guid, Guid>>();
            using (var key = OpenClassIdKey(keyName)) {
                if (key != null) {
                    foreach (var subKeyName in key.GetSubKeyNames()) {
                        if (Guid.TryParse(subKeyName, out Guid guid)) {
                            using (var subKey = key.OpenSubKey(subKeyName))
                            {
                                Guid? guid2 = GetValueAsGuid(subKey);
                                if (guid2.HasValue)
                                {
                                    result.Add(new Tuple<Guid, Guid>(guid, guid2.Value));
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Registers an executable as the local server for type.GUID under HKCU or HKLM
        /// Software\Classes\CLSID, naming the key with the uppercase braces form. Every validation
        /// throws before any write happens, including CheckComRegistrationIsAvailable for per-user
        /// mode when UAC is off.
        /// </summary>
        public static void RegisterOutOfProcessComObject(RegistrationMode mode, Type type, string assemblyPath = null) {
            if (mode == RegistrationMode.None)
                throw new ArgumentException(null, nameof(mode));
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (type.Assembly == null)
                throw new ArgumentException(null, nameof(type));
            CheckComRegistrationIsAvailable(mode);
            if (assemblyPath == null) {
                // The Uri round trip turns the assembly location into a local file path.
                assemblyPath = new Uri(type.Assembly.Location).LocalPath;
            }
            // The .exe" check accepts a path that is already wrapped in quotes.
            if (!assemblyPath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) &&
                !assemblyPath.EndsWith(".exe\"", StringComparison.OrdinalIgnoreCase)) {
                throw new ArgumentException(null, nameof(assemblyPath));
            }
            // For example, C:\Apps\My Tool.exe becomes "C:\Apps\My Tool.exe", which keeps a path
            // with spaces together as one command-line token.
            if (!assemblyPath.StartsWith("\"")) {
                assemblyPath = "\"" + assemblyPath + "\"";
            }
            RegistryKey regKey = mode == RegistrationMode.User
                ? Registry.CurrentUser
                : Registry.LocalMachine;
            // Removing any in-process registration first leaves LocalServer32 as the only server
            // for this class, and the in-process method does the reverse. The false argument makes
            // a missing subkey a no-op.
            regKey.DeleteSubKeyTree(Path.Combine(_clsidRegistryKey, type.GUID.ToString("B").ToUpperInvariant(), "InprocServer32"), false);
            using (RegistryKey key = WindowsUtilities.EnsureSubKey(regKey, Path.Combine(_clsidRegistryKey, type.GUID.ToString("B").ToUpperInvariant(), "LocalServer32"))) {
                key.SetValue((string)null, assemblyPath);
            }
            using (RegistryKey key = WindowsUtilities.EnsureSubKey(regKey, Path.Combine(_clsidRegistryKey, type.GUID.ToString("B").ToUpperInvariant()))) {
                // The empty using block only makes sure the category subkey exists.
                using (RegistryKey subkey = WindowsUtilities.EnsureSubKey(key, @"Implemented Categories\{62C8FE65-4EBB-45e7-B440-6E39B2CDBF29}")) {
                }
                // ProgId is written only when the type carries a ProgIdAttribute with a non-empty
                // value.
                System.Runtime.InteropServices.ProgIdAttribute progIdAttribute = (ProgIdAttribute)System.Reflection.CustomAttributeExtensions.GetCustomAttribute(type, typeof(ProgIdAttribute));
                if (progIdAttribute != null && !string.IsNullOrEmpty(progIdAttribute.Value)) {
                    using (RegistryKey subkey = WindowsUtilities.EnsureSubKey(key, "ProgId")) {
                        subkey.SetValue((string)null, progIdAttribute.Value);
                    }
                }
            }
        }

        // https://docs.microsoft.com/en-us/windows/win32/com/inprocserver32
        public static void RegisterNetFrameworkInprocessComObject(RegistrationMode mode, Type type, string assemblyPath = null) {
            // Registers the type as a .NET in-process server. It writes mscoree.dll as the
            // InprocServer32 default plus the Assembly, Class, ThreadingModel and RuntimeVersion
            // values that ServerPath and the DotNet properties read back. Validation and the UAC
            // check run before any write.
            if (mode == RegistrationMode.None)
                throw new ArgumentException(null, nameof(mode));
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (type.Assembly == null)
                throw new ArgumentException(null, nameof(type));
            CheckComRegistrationIsAvailable(mode);
            if (assemblyPath == null) {
                assemblyPath = new Uri(type.Assembly.Location).LocalPath;
            }
            RegistryKey regKey = mode == RegistrationMode.User
                ? Registry.CurrentUser
                : Registry.LocalMachine;
            // Removing LocalServer32 keeps only one kind of server registered for the class.
            regKey.DeleteSubKeyTree(Path.Combine(_clsidRegistryKey, type.GUID.ToString("B").ToUpperInvariant(), "LocalServer32"), false);
            using (RegistryKey key = WindowsUtilities.EnsureSubKey(regKey, Path.Combine(_clsidRegistryKey, type.GUID.ToString("B").ToUpperInvariant(), "InprocServer32"))) {
                key.SetValue(null, @"mscoree.dll");
                key.SetValue(@"Assembly", type.Assembly.FullName);
                key.SetValue(@"Class", type.FullName);
                key.SetValue(@"ThreadingModel", @"Both");
                key.SetValue(@"RuntimeVersion", @"v4.0.30319");
                if (assemblyPath != null) {
                    key.SetValue(@"CodeBase", new Uri(@"file:///" + assemblyPath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
                }
            }
            // Creates the class key if needed, then adds the same category subkey and optional
            // ProgId as the out-of-process registration.
            using (RegistryKey key = WindowsUtilities.EnsureSubKey(regKey, Path.Combine(_clsidRegistryKey, type.GUID.ToString("B").ToUpperInvariant()))) {
                using (RegistryKey subkey = WindowsUtilities.EnsureSubKey(key, @"Implemented Categories\{62C8FE65-4EBB-45e7-B440-6E39B2CDBF29}")) {
                }
                System.Runtime.InteropServices.ProgIdAttribute progIdAttribute = (ProgIdAttribute)System.Reflection.CustomAttributeExtensions.GetCustomAttribute(type, typeof(ProgIdAttribute));
                if (progIdAttribute != null && !string.IsNullOrEmpty(progIdAttribute.Value)) {
                    using (RegistryKey subkey = WindowsUtilities.EnsureSubKey(key, "ProgId")) {
                        subkey.SetValue((string)null, progIdAttribute.Value);
                    }
                }
            }
        }

        public static void UnregisterComObject(RegistrationMode mode, Type type) {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            // Delegates to the Guid overload with the type's GUID.
            UnregisterComObject(mode, type.GUID);
        }

        /// <summary>
        /// Deleting the whole {guid} tree removes both server kinds, the ProgId and the categories.
        /// The lowercase braces form still matches keys written in uppercase, because registry key
        /// names are case-insensitive. A missing CLSID key or class subkey is not an error.
        /// </summary>
        public static void UnregisterComObject(RegistrationMode mode, Guid guid) {
            if (mode == RegistrationMode.None)
                throw new ArgumentException(null, nameof(mode));
            RegistryKey regKey = mode == RegistrationMode.User
                ? Registry.CurrentUser
                : Registry.LocalMachine;
            // Opened writable so that DeleteSubKeyTree can remove the class subtree.
            using (RegistryKey key2 = regKey.OpenSubKey(_clsidRegistryKey, true)) {
                if (key2 == null)
                    return;
                key2.DeleteSubKeyTree(guid.ToString("B"), false);
            }
        }
    }
}
