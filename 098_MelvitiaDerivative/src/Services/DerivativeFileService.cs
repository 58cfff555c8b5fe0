/*
 * Splits an output path into its directory and file name, and derives a subdirectory named after
 * the file without its extension, so "out/model.rvt" gives "out" combined with "model".
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Melvitia.Derivative.Services
{
	[ExcludeFromCodeCoverage]
	public sealed class DerivativeFileService : IDerivativeFileService
	{
		public string GetTargetSubdirectory(string outputPath)
		{
			if (string.IsNullOrEmpty(outputPath))
			{
				throw new System.ArgumentException("Output path cannot be null or empty", nameof(outputPath));
			}
			(string directory, string fileName) = ExtractPathComponents(outputPath);
			return Path.Combine(directory, Path.GetFileNameWithoutExtension(fileName));
		}

		public (string directory, string fileName) ExtractPathComponents(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				// Empty or null input gives two empty strings instead of throwing, unlike
				// GetTargetSubdirectory.
				return (directory: string.Empty, fileName: string.Empty);
			}
			string directory = Path.GetDirectoryName(path);
			// GetDirectoryName returns null for a root such as "C:\", which is turned into an
			// empty string here.
			if (directory == null)
			{
				directory = string.Empty;
			}
			string fileName = Path.GetFileName(path) ?? string.Empty;
			return (directory: directory, fileName: fileName);
		}
	}
}
