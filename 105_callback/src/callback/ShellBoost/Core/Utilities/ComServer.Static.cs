/*
 * Discovers and looks up COM classes registered under HKEY_CLASSES_ROOT, reading both the 64-bit
 * and 32-bit registry views on a 64-bit OS. EnumerateClassesRootKeys supplies the per-view keys.
 * GetAll, FromProgid and FromProgidShellEx walk those keys and turn CLSID strings into ComServer
 * instances through FromClsid, which returns a FolderSettings object instead for classes that have
 * a ShellFolder subkey. The All list is built once per process on first access and then reused, so
 * later registry changes do not appear in it. The CreateInstance helpers pass the class id on to
 * ShellUtilities.
 */
namespace callback.ShellBoost.Core.Utilities {
    using callback.ShellBoost.Core.WindowsShell;
    using Microsoft.Win32;
    using Microsoft.Win32.SafeHandles;
    using ShellN;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Principal;

    partial class ComServer {

        private const string _clsidRegistryKey = @"Software\Classes\CLSID";

        /// <summary>
        /// Lazy with true is thread-safe, so concurrent first readers of All cause GetAll to run
        /// only once.
        /// </summary>
        static readonly Lazy<IReadOnlyList<ComServer>> _all = new Lazy<IReadOnlyList<ComServer>>(GetAll, true);

        public static IReadOnlyList<ComServer> All => _all.Value;

        /// <summary>
        /// Duplicates are skipped by CLSID, and the 64-bit view is enumerated first, so its entry
        /// wins when a class is in both views. Entries for which FromClsid returns null are left
        /// out. The final sort reads each class's raw DisplayName from the registry, and classes
        /// with no string default value (null) sort first.
        /// </summary>
        static IReadOnlyList<ComServer> GetAll() {
            Dictionary<Guid, ComServer> dictionary = new Dictionary<Guid, ComServer>();
            foreach (var classesRootKey in EnumerateClassesRootKeys("CLSID")) {
                if (classesRootKey == null)
                    continue;
                try {
                    string[] clsidStrings = classesRootKey.GetSubKeyNames();
                    foreach (string s in clsidStrings) {
                        if (Guid.TryParse(s, out Guid clsid)) {
                            if (dictionary.ContainsKey(clsid))
                                continue;
                            // The ComServer constructor probes each candidate in both views, so
                            // every parseable subkey name costs several registry opens.
                            var value = FromClsid(clsid);
                            if (value != null) {
                                dictionary.Add(clsid, value);
                            }
                        }
                    }
                } finally {
                    classesRootKey.Dispose();
                }
            }
            return dictionary.Values.OrderBy(k => k.DisplayName).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the ComServer forms the specified class id.
        /// </summary>
        /// <param name="clsid">The class id.</param>
        /// <returns>ComServer.</returns>
        public static ComServer FromClsid(Guid clsid) {
            // A class present in neither view yields null rather than an instance.
            var clsidItem = new ComServer(clsid);
            if (!clsidItem.InRegistry)
                return null;
            if (clsidItem.IsShellFolder)
                return new FolderSettings(clsid);
            return clsidItem;
        }

        public static ComServer FromProgidShellEx(string progid, Guid extensionGuid) {
            if (progid == null)
                throw new ArgumentNullException(nameof(progid));
            // For example, progid "MyApp.Doc" gives the path MyApp.Doc\ShellEx\{extension guid},
            // with the GUID in braces form.
            string path = Path.Combine(progid, @"ShellEx", extensionGuid.ToString("B"));
            foreach (var subKey in EnumerateClassesRootKeys(path)) {
                if (subKey == null)
                    continue;
                using (subKey) {
                    var clsid = GetValueAsGuid(subKey);
                    // If a view's key exists but its default value is not a GUID string, that view
                    // is skipped for the next one. The first parseable value returns, even when
                    // FromClsid then gives null.
                    if (!clsid.HasValue)
                        continue;
                    var result = FromClsid(clsid.Value);
                    return result;
                }
            }
            return null;
        }

        public static bool CheckComRegistrationIsAvailable(RegistrationMode mode, bool throwOnError = true) {
            // Only per-user registration depends on UAC, and machine-wide mode always passes. With
            // throwOnError false, the caller gets false instead of the SHB0050 exception.
            if (mode == RegistrationMode.User && !DiagnosticsInformation.IsUACEnabled()) {
                if (throwOnError)
                    throw new ShellBoostException("SHB0050: UAC is disabled on this sytem, so COM per-user registration is not supported.");
                return false;
            }
            return true;
        }

        public static ComServer FromProgid(string progid) {
            if (progid == null)
                throw new ArgumentNullException(nameof(progid));
            string path = Path.Combine(progid, @"CLSID");
            foreach (var subKey in EnumerateClassesRootKeys(path)) {
                if (subKey == null)
                    continue;
                using (subKey) {
                    var clsid = GetValueAsGuid(subKey);
                    if (!clsid.HasValue)
                        continue;
                    return FromClsid(clsid.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// Yields at most one key per view, 64-bit first and then 32-bit, or a single key on a
        /// 32-bit OS. The iterator's using block disposes each yielded key when enumeration moves
        /// past it or stops, so callers must finish with a key before advancing. The callers here
        /// also dispose it themselves.
        /// </summary>
        public static IEnumerable<RegistryKey> EnumerateClassesRootKeys(string path) {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (Environment.Is64BitOperatingSystem) {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64)) {
                    using (var subKey = baseKey.OpenSubKey(path)) {
                        if (subKey != null)
                            yield return subKey;
                    }
                }
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32)) {
                    using (var subKey = baseKey.OpenSubKey(path)) {
                        if (subKey != null)
                            yield return subKey;
                    }
                }
            } else {
                using (var key = Registry.ClassesRoot.OpenSubKey(path)) {
                    if (key != null)
                        yield return key;
                }
            }
        }

        /// <summary>
        /// Both overloads pass ClassId, the context and throwOnError unchanged to ShellUtilities.
        /// </summary>
        public object CreateInstance(Guid iid, CLSCTX context = CLSCTX.CLSCTX_ALL, bool throwOnError = true)
            => ShellUtilities.CreateInstance(ClassId, iid, context, throwOnError);

        public T CreateInstance<T>(CLSCTX context = CLSCTX.CLSCTX_ALL, bool throwOnError = true)
            => ShellUtilities.CreateInstance<T>(ClassId, context, throwOnError);

    }

}
