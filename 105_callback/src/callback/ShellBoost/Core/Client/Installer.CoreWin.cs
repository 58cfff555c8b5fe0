using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Linq;
using callback.ShellBoost.Core.WindowsShell;
using Microsoft.Win32;
using System.Reflection;
using System.Security.Principal;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core;

namespace callback.ShellBoost.Core.Client
{
	// Internal functions used by Installer
	partial class Installer
	{
		/// <summary>
		/// Log to Logger object if defined
		/// </summary>
		public void LogInfo(object value, [CallerMemberName] string methodName = null) => Log(TraceLevel.Info, value, methodName);

		/// <summary>
		/// Log to Logger object if defined
		/// </summary>
		public virtual void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
		{
			Logger?.Log(level, value, methodName);
		}
		
		/// <summary>
		/// Copy the ".pdb" symbol file of a given ".dll" file if it exists and ".pdb" file is not the same as source file
		/// </summary>
		internal static void CopyPdb(string source, string destination, bool forceOverwrite)
		{
			// The .pdb must sit beside the source file under the same base name; no other location
			// is searched.
			source = Path.ChangeExtension(source, ".pdb");
			if (IOUtilities.FileExists(source))
			{
				destination = Path.ChangeExtension(destination, ".pdb");
				// With forceOverwrite false, a .pdb whose time and size already match the
				// destination is not copied again.
				if (forceOverwrite || !IsSameFile(source, destination))
				{
					IOUtilities.FileOverwrite(source, destination, true, true);
				}
			}
		}

		/// <summary>
		/// Check if source file has the same last write time and size as target file
		/// </summary>
		internal static bool IsSameFile(string source, string target)
		{
			// A missing target always counts as different, so the copy goes ahead.
			if (!IOUtilities.FileExists(target))
				return false;
			// Only timestamp and length are compared, so two files that differ in content but
			// match on both count as the same.
			if (File.GetLastWriteTime(source) != File.GetLastWriteTime(target))
				return false;
			if (new FileInfo(source).Length != new FileInfo(target).Length)
				return false;
			return true;
		}

		/// <summary>
		/// Indicate if the given folder class declares the WantsFORPARSING value in the registry
		/// </summary>
		/// <param name="folderClassId">The Guid of the folder</param>
		/// <returns>True if yes</returns>
		public static bool WantsFORPARSING(Guid folderClassId)
		{
			using (var key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + folderClassId.ToString("B") + @"\ShellFolder"))
			{
				if (key == null)
					return false;
				// Only the presence of the value matters; its data is never read.
				return key.GetValue("WantsFORPARSING") != null;
			}
		}

		/// <summary>
		/// Get the architecture string equivalent for a ProcessorArchitecture
		/// </summary>
		public static string GetBitnessString(ProcessorArchitecture architecture)
		{
			// None means the current process, judged by pointer size: 4 bytes gives x86, anything
			// else gives x64.
			if (architecture == ProcessorArchitecture.None)
			{
				if (IntPtr.Size == 4)
				{
					architecture = ProcessorArchitecture.X86;
				}
				else
				{
					architecture = ProcessorArchitecture.Amd64;
				}
			}
			switch (architecture)
			{
				case ProcessorArchitecture.X86:
					return "x86";
				case ProcessorArchitecture.Amd64:
					return "x64";
				case ProcessorArchitecture.Arm:
					// Arm maps to the ARM64 string here and to arm64 in ToNativeProxyArchitecture
					// below.
					return "ARM64";
				default:
					// Any other architecture, such as IA64, throws here, whereas
					// ToNativeProxyArchitecture returns Invalid for it.
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Get the name of the native proxy dll from the current Shell Folder Provider how should be expected inside the current Shell Folder Provider directory
		/// </summary>
		/// <param name="architecture">The wanted architecture</param>
		/// <param name="directoryPath">The path of the container directory, if null, the current directory will be used</param>
		/// <param name="throwIfNotFound">Indicate if file not found should throw or return null</param>
		/// <returns>The dll full path or null</returns>
		public static string GetNativeAssemblyName(ProcessorArchitecture architecture, string directoryPath = null, bool throwIfNotFound = true)
		{
			Guid id;
			return GetNativeAssemblyName(architecture, directoryPath, throwIfNotFound, out id);
		}

			/// <summary>
			/// Get the name of the native proxy dll from the current Shell Folder Provider how should be expected inside the current Shell Folder Provider directory
			/// </summary>
			/// <param name="architecture">The wanted architecture</param>
			/// <param name="directoryPath">The path of the container directory, if null, the current directory will be used</param>
			/// <param name="throwIfNotFound">Indicate if file not found should throw or return null</param>
			/// <param name="id">The assembly id if found</param>
			/// <returns>The dll full path or null</returns>
			public static string GetNativeAssemblyName(ProcessorArchitecture architecture, string directoryPath, bool throwIfNotFound, out Guid id)
		{
			id = Guid.Empty;
			var result = NativeProxy.GetNativeAssemblyName(ToNativeProxyArchitecture(architecture), directoryPath, throwIfNotFound, false);
			if (result != null)
			{
				// The Guid is taken from the second dot-separated part of the returned file name, for
				// example name.{guid}.dll.
				var items = Path.GetFileName(result).Split('.');
				if (items.Length > 1)
				{
					// If that part does not parse, id stays Guid.Empty and the path is still
					// returned.
					Guid.TryParse(items[1], out id);
				}
			}
			return result;
		}

		/// <summary>
		/// Indicate if the installing code is for .NET Core
		/// </summary>
		public static bool IsNetCore => _isNetCore.Value;

		/// <summary>
		/// Get the path of the native proxy dll from the current Shell Folder Provider, for this process architecture
		/// </summary>
		public string GetNativeAssemblyPath(string configuration) => GetNativeAssemblyPath(IntPtr.Size == 8 ? ProcessorArchitecture.Amd64 : ProcessorArchitecture.X86, configuration);

		/// <summary>
		/// Get the path of the native proxy dll from the current Shell Folder Provider, for the given architecture and build configuration
		/// </summary>
		public virtual string GetNativeAssemblyPath(ProcessorArchitecture architecture, string configuration)
		{
			var arch = ToNativeProxyArchitecture(architecture);
			// Configuration is compared without regard to case, and the first proxy that matches
			// wins; null is returned when none matches.
			var matchedProxy = NativeProxy.All.FirstOrDefault(p => p.Architecture == arch && p.BuildConfiguration.EqualsIgnoreCase(configuration));
			return matchedProxy?.DllPath;
		}

		private static NativeProxyArchitecture ToNativeProxyArchitecture(ProcessorArchitecture architecture)
		{
			switch (architecture)
			{
				case ProcessorArchitecture.Amd64:
					return NativeProxyArchitecture.x64;
				case ProcessorArchitecture.X86:
					return NativeProxyArchitecture.x86;
				case ProcessorArchitecture.Arm:
					return NativeProxyArchitecture.arm64;
				default:
					return NativeProxyArchitecture.Invalid;
			}
		}
	}
}
