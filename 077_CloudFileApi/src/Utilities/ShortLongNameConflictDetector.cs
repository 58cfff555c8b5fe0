using System;
using System.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.LongPath;

namespace CloudFileApi.Utilities;

/// <summary>
/// Encapsulates logic for detecting Windows 8.3 (short) name alias collisions that would result
/// in a failed placeholder creation when two distinct files both target the same generated alias.
/// 
/// Typical scenario: Folder contains an existing long file name such as
///     Example_long_project_file_name.rvt (short alias = EXAMPL~1.RVT)
/// User renames / tries to create another file named EXAMPL~1.rvt which collides with the short alias
/// of the existing long name.
/// </summary>
public static class ShortLongNameConflictDetector
{
	/// <summary>
	/// Determines whether the provided requested item name is actually resolving to (i.e. is the
	/// short alias of) a different long filename that already exists on disk.
	/// </summary>
	/// <param name="conflictingExistingPath">The path we attempted and failed to create (as supplied by caller / requested path).</param>
	/// <param name="requestedItemName">The (short) item name requested by caller.</param>
	/// <param name="logger">Logger for diagnostic output.</param>
	/// <param name="resolvedExistingLongName">The long (non 8.3) name that conflicts (if any).</param>
	/// <returns>True if a conflicting long/short alias pair was detected; otherwise false.</returns>
	public static bool IsShortLongNameConflict(string conflictingExistingPath, string requestedItemName, ILogger logger, out string? resolvedExistingLongName)
	{
		// Argument checks run outside the try, so invalid arguments throw instead of returning
		// false.
		Check.IsNotNullOrWhitespace(conflictingExistingPath, nameof(conflictingExistingPath));
		Check.IsNotNullOrWhitespace(requestedItemName, nameof(requestedItemName));
		Check.IsNotNull(logger, nameof(logger));

		resolvedExistingLongName = null;
		try
		{
			// Access-denied still counts as existing. Any other failure means no collision is
			// reported.
			if (!PathResolvesToExistingItem(conflictingExistingPath))
			{
				return false; // No collision if path doesn't even exist.
			}

			// Resolve the long form using LongPathHelper
			if (!LongPathHelper.TryGetLongPath(conflictingExistingPath, out var longForm) || longForm is null)
			{
				return false;
			}

			// Comparing only file names avoids false mismatches from a differently cased or shaped
			// directory part.
			var existingLongName = Path.GetFileName(longForm) ?? longForm;
			// Example: requesting "Report.rvt" when the existing file is "Report.rvt" is the same
			// item, not an alias clash.
			if (string.Equals(existingLongName, requestedItemName, StringComparison.OrdinalIgnoreCase))
			{
				return false; // Same long name; not a short/long alias collision.
			}

			// If the volume assigns no short name, there is no alias to collide with.
			if (!LongPathHelper.TryGetShortPath(longForm, out var shortForm) || shortForm is null)
			{
				return false;
			}

			var existingShortName = Path.GetFileName(shortForm) ?? shortForm;
			// A collision requires the requested name to equal the existing file's short name.
			// Example: "EXAMPL~1.rvt" against short "EXAMPL~1.RVT" matches, because the comparison
			// ignores case.
			if (!string.Equals(existingShortName, requestedItemName, StringComparison.OrdinalIgnoreCase))
			{
				return false; // Requested item name isn't the alias; collision not caused by short/long mismatch.
			}

			resolvedExistingLongName = existingLongName;
			logger.LogWarning("Detected 8.3 alias collision: incoming '{incoming}' resolves to existing long '{long}' (short '{short}')", requestedItemName, existingLongName, existingShortName);
			return true;
		}
		catch (Exception ex)
		{
			// Any failure during the check is logged and reported as no collision. The check
			// itself never throws past this point.
			logger.LogErrorWithPossibleException(ex, "8.3 Collision Check: EXCEPTION while checking '{path}': {message}", conflictingExistingPath, ex.Message);
			return false;
		}
	}

	/// <summary>
	/// Creates a specialized exception (or classification) for a detected 8.3 alias collision so higher level code can
	/// decide whether to abort or prompt the user.
	/// </summary>
	/// <param name="conflictingRequestedPath">The path requested (likely using 8.3 alias name).</param>
	/// <param name="existingLongName">The long name that already exists.</param>
	/// <returns>A ShortLongNameConflictException describing the collision.</returns>
	public static ShortLongNameConflictException CreateConflictException(string conflictingRequestedPath, string existingLongName)
	{
		Check.IsNotNullOrWhitespace(conflictingRequestedPath, nameof(conflictingRequestedPath));
		Check.IsNotNullOrWhitespace(existingLongName, nameof(existingLongName));
		return new ShortLongNameConflictException(conflictingRequestedPath, existingLongName);
	}

	/// <summary>
	/// Existence test through attributes, so it works for both files and directories.
	/// </summary>
	private static bool PathResolvesToExistingItem(string path)
	{
		// NOTE: We just check existence; if path exists we should have been able to open it in caller.
		try
		{
			File.GetAttributes(path);
			return true;
		}
		catch (UnauthorizedAccessException)
		{
			// Still exists per GetAttributes; authorization issue unrelated to collision.
			return true;
		}
		catch
		{
			return false;
		}
	}
}
