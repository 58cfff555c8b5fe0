using System;
using System.IO;
using Autodesk.Derivatives.Client.Entities;

namespace Melvitia.Derivative.Services
{
	public sealed class DerivativeUtilityService : IDerivativeUtilityService
	{
		private const string SvfMime = "application/autodesk-svf";

		/// <summary>
		/// The source's name with the derivative's type as its extension: the extension of the output URN's
		/// last segment, or that segment itself when it has none. Without a source name, the segment; null
		/// when the URN names nothing.
		/// </summary>
		public string? GetDerivativeFileName(string? fileName, string outputUrn)
		{
			string name = LastSegment(outputUrn);
			if (name.Length == 0)
			{
				return null;
			}
			if (string.IsNullOrEmpty(fileName))
			{
				return name;
			}
			string extension = Path.GetExtension(name);
			return Path.ChangeExtension(fileName, extension.Length > 0 ? extension : "." + name);
		}

		public bool IsDownloadableResource(DesignTreeResourceNode resource)
		{
			return LastSegment(resource.Urn).Length > 0;
		}

		public string GenerateResourcePath(string outputPath, string resourceUrn)
		{
			return Path.Combine(outputPath, LastSegment(resourceUrn));
		}

		/// <summary>
		/// An SVF file is read together with the files it refers to, which come as its package.
		/// </summary>
		public bool IsConsumableResourceType(DesignTreeResourceNode resource)
		{
			return string.Equals(resource.Mime, SvfMime, StringComparison.OrdinalIgnoreCase);
		}

		private static string LastSegment(string? urn)
		{
			string unescapedUrn = Uri.UnescapeDataString(urn ?? string.Empty);
			return unescapedUrn.Substring(unescapedUrn.LastIndexOfAny(new[] { '/', ':' }) + 1);
		}
	}
}
