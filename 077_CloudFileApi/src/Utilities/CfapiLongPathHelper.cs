using System.Diagnostics.CodeAnalysis;
using System.IO;
using CloudFileApi.ExtensionMethods;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.LongPath;

namespace CloudFileApi.Utilities;

/// <summary>
/// Instance wrapper over the static helpers, so the conversions can be injected through
/// ILongPathHelper.
/// </summary>
internal sealed class CfapiLongPathHelperImpl : ILongPathHelper
{
	public string GetShortPath(string path)
	{
		return CfapiLongPathHelper.GetShortPath(path);
	}

	public string GetLongPath(string path)
	{
		return CfapiLongPathHelper.GetLongPath(path);
	}

	public bool TryGetLongPath(string path, [NotNullWhen(true)] out string? longPath)
	{
		return LongPathHelper.TryGetLongPath(path, out longPath);
	}
}

/// <summary>
/// Converts paths with LongPathHelper and rethrows its failures as CloudFileApiException. Callers
/// therefore see a single exception type.
/// </summary>
internal static class CfapiLongPathHelper
{
	/// <summary>
	///     Prefix that needs to be added to a path to support long paths in Windows APIs.
	/// </summary>
	public const string ExtendedPathPrefix = "\\\\?\\";

	/// <summary>
	///     Returns the most optimal buffer size for calling a Windows API method.
	/// </summary>
	public static int MaxPath => LongPathHelper.MaxPath;

	/// <summary>
	///     Retrieves the 8.3 short path for the specified path.
	/// </summary>
	/// <param name="path">The path to retrieve the short path for.</param>
	/// <returns>The short path for the specified path.</returns>
	/// <remarks>
	///     <para>
	///         If the specified path is a long path of a file which is also assigned a short path name, this method will attempt to find that name and return it.
	///     </para>
	///     <para>
	///         If the file is not assigned any short name, this method will return the original path.
	///     </para>
	/// </remarks>
	public static string GetShortPath(string path)
	{
		try {
			return LongPathHelper.GetShortPath(path);
		}
		catch (FileNotFoundException exception) {
			// A missing file is wrapped, not passed through. Callers catching
			// FileNotFoundException will not see it here.
			throw new CloudFileApiException(exception.Message, exception);
		}
		catch (LongPathConversionException exception) {
			// CfapiThrow always throws, so this converts the HRESULT into a CloudFileApiException.
			exception.Hresult.CfapiThrow(exception.Message);

			// This return is never reached. It exists only because the compiler requires every
			// path to return a value.
			return "";
		}
	}

	/// <summary>
	///     Retrieves the 8.3 short path for the specified path.
	/// </summary>
	/// <param name="path">The path to retrieve the short path for.</param>
	/// <returns>The short path for the specified path if added length is detected, or the original path if not.</returns>
	/// <remarks>
	///     <para>
	///         If the specified path is a long path of a file which is also assigned a short path name, this method will attempt to find that name and return it.
	///     </para>
	///     <para>
	///         If the file is not assigned any short name or the path length doesn't exceed the max path length, this method will return the original path.
	///     </para>
	/// </remarks>
	public static string GetShortPathIfRequired(string path)
	{
		// Paths shorter than MaxPath are returned unchanged without touching the file system. A
		// path of exactly MaxPath characters is still shortened, even though IsLongPath reports it
		// as not long.
		if (path.Length < MaxPath) return path;

		return GetShortPath(path);
	}

	/// <summary>
	///     Retrieves the longest form of the specified path.
	/// </summary>
	/// <param name="path">The path to retrieve the longest form for.</param>
	/// <returns>The longest form of the specified path.</returns>
	/// <remarks>
	///     <para>
	///         If the specified path is a short path of a file which is also assigned a long path name, this method will attempt to find that name and return it.
	///     </para>
	///     <para>
	///         If the file is not assigned any long name, this method will return the original path.
	///     </para>
	/// </remarks>
	public static string GetLongPath(string path)
	{
		try {
			return LongPathHelper.GetLongPath(path);
		}
		catch (FileNotFoundException exception) {
			throw new CloudFileApiException(exception.Message, exception);
		}
		catch (LongPathConversionException exception) {
			// Always throws. The empty return below only satisfies the compiler.
			exception.Hresult.CfapiThrow(exception.Message);

			return "";
		}
	}

	/// <summary>
	///     Retrieves the longest form of the specified path with the extended form prefix.
	/// </summary>
	/// <param name="path">The path to retrieve the longest form and prefix for.</param>
	/// <returns>The longest form of the specified path with the extended form prefix.</returns>
	/// <remarks>
	///     <para>
	///         If the specified path is a short path of a file which is also assigned a long path name, this method will attempt to find that name and return it.
	///     </para>
	///     <para>
	///         If the file is not assigned any long name, this method will return the original path.
	///     </para>
	///     <para>
	///         The resulting path will always have the extended form prefix.
	///     </para>
	/// </remarks>
	public static string GetExtendedLongPath(string path)
	{
		// The prefix is added after resolving the long name. It is added unconditionally, so
		// passing a path that already carries the prefix yields the prefix twice.
		return ExtendedPathPrefix + GetLongPath(path);
	}

	/// <summary>
	///     Determines whether the specified path exceeds the maximum length usually allowed by the Windows APIs.
	/// </summary>
	/// <param name="path">The path to check the length for.</param>
	/// <returns>True if the specified path exceeds the maximum length allowed by the Windows APIs; otherwise false.</returns>
	public static bool IsLongPath(string path)
	{
		// Strictly greater: a path of exactly MaxPath characters is not considered long here.
		return path.Length > MaxPath;
	}
}
