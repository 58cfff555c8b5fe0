/*
 * Exposes the last used version and the current version.
 */
using System;

namespace Melvitia.Core.Migrations
{
	public interface IVersionTracker
	{
		Version LastUsedVersion { get; }
		Version CurrentVersion { get; }
	}
}
