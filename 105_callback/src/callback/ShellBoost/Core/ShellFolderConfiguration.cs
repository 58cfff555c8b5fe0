/*
 * Holds the settings for a shell folder server: logger, native DLL path and proxy, registration
 * scope, IPC format, client impersonation and duplicate end point handling. It also holds the
 * local cache directory, which is the base for both the default web file cache and extracted
 * assembly resources.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core {
	public class ShellFolderConfiguration {
		string _localCacheDirectoryPath;
		public ShellFolderConfiguration() {
			// Both flags start on, so callers must set them to false to opt out.
			ImpersonateClient = true;
			ThrowOnDuplicateEndPoint = true;
		}
		public virtual string BuildConfiguration {
			get; set;
		}
		public virtual ILogger Logger {
			get; set;
		}
		public virtual string NativeDllPath {
			get; set;
		}
		public virtual NativeProxy NativeProxy {
			get; set;
		}
		/// <summary>
		/// Whether the native proxy is registered with the shell for the current user or for the
		/// whole machine.
		/// </summary>
		public virtual RegistrationMode NativeDllRegistration {
			get; set;
		}
		public virtual string IpcFormat {
			get; set;
		}
		public virtual bool ImpersonateClient {
			get; set;
		}
		public virtual bool ThrowOnDuplicateEndPoint {
			get; set;
		}
		public virtual string LocalCacheDirectoryPath {
			// When no value is set, the path falls back to a folder under the user's local
			// application data, and setting null restores that fallback.
			get => _localCacheDirectoryPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OBSARIO Shell", "cache");
			set => _localCacheDirectoryPath = value;
		}
		public virtual WebFileCache GetDefaultWebFileCache() => new WebFileCache(Path.Combine(LocalCacheDirectoryPath, "web")) { Logger = Logger };
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "False alarm.")]
		public string ExtractAssemblyResource(string name) => ExtractAssemblyResource(Assembly.GetCallingAssembly(), name);
		public virtual string ExtractAssemblyResource(Assembly assembly, string name, bool refresh = false) => IOUtilities.ExtractAssemblyResource(assembly, LocalCacheDirectoryPath, name, refresh);
	}
}
