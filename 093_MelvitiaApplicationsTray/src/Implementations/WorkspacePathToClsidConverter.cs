/*
 * Rewrites a workspace folder path so that its mount location part becomes a shell CLSID path
 * ("::" plus the key name). The mount location is looked up under the current user's registry
 * CLSID classes. A key matches when its TargetFolderPath property equals the mount location. Each
 * mount location is looked up once, and both hits and misses are cached. Without a match, paths
 * come back unchanged.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.ExtensionMethods;
using Microsoft.Win32;

namespace Melvitia.Applications.Tray.Implementations
{
	internal sealed class WorkspacePathToClsidConverter
	{
		private readonly ILogger _logger;
		/// <summary>
		/// Caches by mount location. A null value records a failed lookup so the registry is not
		/// scanned again. The entries are never cleared, so a registration added later is not seen
		/// by this instance.
		/// </summary>
		private readonly Dictionary<FolderPath, FolderPath> _physicalPathsToClsidPaths = new Dictionary<FolderPath, FolderPath>();


		public WorkspacePathToClsidConverter(ILogger logger)
		{
         Check.IsNotNull(logger, nameof(logger));

			_logger = logger.CreateContextLogger("WorkspacePathToClsidConverter");
		}

      /// <summary>
      /// Find the CLSID corresponding to the given path. If found, then replace the physical path section with the CLSID.
      /// If not, return the original FolderPath.
      /// </summary>
	   public FolderPath ConvertWorkspacePathToUseClsid(FolderPath folderPath, FolderPath mountLocation)
		{
			if (!_physicalPathsToClsidPaths.ContainsKey(mountLocation))
			{
				var clsid = GetClsidFromPath(mountLocation);
				// Example: key name K gives the folder path "::K", which replaces the mount
				// location within folderPath.
				_physicalPathsToClsidPaths[mountLocation] = clsid != null ? new FolderPath("::" + clsid) : null;
			}

			var newPath = _physicalPathsToClsidPaths[mountLocation];

			if (newPath == null)
			{
				return folderPath;
			}

         // Only the mount location text is swapped for the CLSID path; the rest of folderPath
         // keeps its form.
         return folderPath.Value
            .Replace(mountLocation, newPath)
            .ToFolderPath();
		}

		private string GetClsidFromPath(FolderPath path)
		{
			using (var subKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Classes\CLSID"))
			{
				// Returns the first subkey whose property bag matches, in the order the registry
				// lists them. If none matches, a warning is logged and null is returned.
				foreach (var keyName in subKey.GetSubKeyNames())
				{
					// Keys without an Instance\InitPropertyBag subkey open as null and are
					// rejected by the check below.
					using (var objectKey = subKey.OpenSubKey(keyName + @"\Instance\InitPropertyBag"))
					{
						if (CheckPropertyBagContainsPath(objectKey, path))
						{
							return keyName;
						}
					}
				}

				_logger.Log(LogType.Warning, "Failed to find a CLSID for {path}", path.Value);
				return null;
			}
		}

		/// <summary>
		/// Returns false instead of throwing when the bag is missing, the value is missing, the
		/// value is not a string, or ToFolderPath throws ArgumentOutOfRangeException. The scan then
		/// continues with the next key.
		/// </summary>
		private static bool CheckPropertyBagContainsPath(RegistryKey propertyBag, FolderPath path)
		{
			if (propertyBag == null)
			{
				return false;
			}

			var value = propertyBag.GetValue("TargetFolderPath");

			if (value == null)
			{
				return false;
			}

			try
			{
				return ((string) value).ToFolderPath().Equals(path);
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}
		}
	}
}
