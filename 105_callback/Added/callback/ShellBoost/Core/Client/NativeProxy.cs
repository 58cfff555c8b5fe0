using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using callback.ShellBoost.Core.Ipc;

namespace callback.ShellBoost.Core.Client
{
    /// <summary>
    /// Stand-in for the native shell proxy: the Windows DLL that Explorer loads and that forwards
    /// the shell's calls to this process. A proxy is known by its DLL file, named
    /// "name.{folder guid}.{architecture}.dll"; it carries the settings the installer gives it.
    /// </summary>
    public sealed class NativeProxy
    {
        private static readonly List<NativeProxy> _proxies = new List<NativeProxy>();

        internal static string licenseID;

        private NativeProxy(string dllPath)
        {
            DllPath = Path.GetFullPath(dllPath);
            var parts = Path.GetFileNameWithoutExtension(DllPath).Split('.');
            if (parts.Length > 1 && Guid.TryParse(parts[1], out var folderId))
            {
                FolderId = folderId;
            }

            if (parts.Length > 2 && Enum.TryParse(parts[parts.Length - 1], true, out NativeProxyArchitecture architecture))
            {
                Architecture = architecture;
            }
            else
            {
                Architecture = NativeProxyArchitecture.AnyCpu;
            }

            BuildConfiguration = "Release";
            DisplayName = parts[0];
            CachedPidlDuration = TimeSpan.FromMinutes(1);
            IpcServer = new IpcServer(this);
        }

        public static IReadOnlyList<NativeProxy> All
        {
            get
            {
                lock (_proxies)
                {
                    return _proxies.ToArray();
                }
            }
        }

        /// <summary>
        /// A regular expression the file names of discovered proxy DLLs must match; null accepts every
        /// name. A pattern that matches nothing (such as "a^") turns discovery off, so that only
        /// proxies added by path are used.
        /// </summary>
        public static string DllSearchPattern { get; set; }

        public static NativeProxy Default => All.FirstOrDefault() ?? throw new ShellBoostException("SHB0041: No native proxy has been loaded.");

        public string DllPath { get; }
        public NativeProxyArchitecture Architecture { get; }
        public string BuildConfiguration { get; }
        public string DisplayName { get; set; }
        public Guid FolderId { get; }

        /// <summary>The class id the proxy is registered under: its folder id.</summary>
        public Guid Id => FolderId;
        public Guid LocationFolderId { get; set; }
        public TimeSpan CachedPidlDuration { get; set; }
        public IpcServer IpcServer { get; }
        public ShellFolderRegistration Registration { get; private set; }

        /// <summary>True while a call from the shell runs under the client's identity.</summary>
        public bool IsImpersonatingClient => IpcServer.ImpersonateClient && IpcServer.IsImpersonating;

        public static NativeProxy AddProxy(ShellFolderConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            return AddProxy(configuration.NativeDllPath);
        }

        public static NativeProxy AddProxy(string dllPath)
        {
            if (dllPath == null)
                throw new ArgumentNullException(nameof(dllPath));

            if (!File.Exists(dllPath))
                throw new ShellBoostException("SHB0042: The native proxy '" + dllPath + "' was not found.");

            lock (_proxies)
            {
                var full = Path.GetFullPath(dllPath);
                var proxy = _proxies.FirstOrDefault(p => string.Equals(p.DllPath, full, StringComparison.OrdinalIgnoreCase));
                if (proxy == null)
                {
                    proxy = new NativeProxy(full);
                    _proxies.Add(proxy);
                }
                return proxy;
            }
        }

        /// <summary>The proxy of a license: the DLL next to this assembly whose name holds the license id.</summary>
        public static NativeProxy GetByLID(string lid)
        {
            // "00000000" is the id of an empty or unreadable key: no license either.
            if (string.IsNullOrEmpty(lid) || lid == "00000000")
                throw new ShellBoostException("SHB0043: No license id is set.");

            var path = GetNativeAssemblyName(IntPtr.Size == 8 ? NativeProxyArchitecture.x64 : NativeProxyArchitecture.x86, null, false, false, lid);
            if (path == null)
                throw new ShellBoostException("SHB0044: No native proxy was found for license id " + lid + ".");

            return AddProxy(path);
        }

        /// <summary>The path of the proxy DLL of an architecture in <paramref name="directoryPath"/> (this assembly's folder when null).</summary>
        public static string GetNativeAssemblyName(NativeProxyArchitecture architecture, string directoryPath, bool throwIfNotFound, bool anyArchitecture) => GetNativeAssemblyName(architecture, directoryPath, throwIfNotFound, anyArchitecture, null);

        private static string GetNativeAssemblyName(NativeProxyArchitecture architecture, string directoryPath, bool throwIfNotFound, bool anyArchitecture, string lid)
        {
            directoryPath = directoryPath ?? Path.GetDirectoryName(typeof(NativeProxy).Assembly.Location);
            var found = Directory.Exists(directoryPath)
                ? Directory.EnumerateFiles(directoryPath, "*.dll").FirstOrDefault(f =>
                {
                    var parts = Path.GetFileNameWithoutExtension(f).Split('.');
                    return parts.Length > 2 && Guid.TryParse(parts[1], out _)
                        && (anyArchitecture || string.Equals(parts[parts.Length - 1], architecture.ToString(), StringComparison.OrdinalIgnoreCase))
                        && (lid == null || Path.GetFileName(f).IndexOf(lid, StringComparison.OrdinalIgnoreCase) >= 0)
                        && (DllSearchPattern == null || System.Text.RegularExpressions.Regex.IsMatch(Path.GetFileName(f), DllSearchPattern));
                })
                : null;

            if (found == null && throwIfNotFound)
                throw new FileNotFoundException("No native proxy for " + architecture + " was found in '" + directoryPath + "'.");

            return found;
        }

        public void Register(ShellFolderRegistration registration)
        {
            Registration = registration ?? throw new ArgumentNullException(nameof(registration));
        }
    }
}
