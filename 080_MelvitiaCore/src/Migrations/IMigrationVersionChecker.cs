/*
 * Checks whether the last used version is below a given version.
 */
using System;

namespace Melvitia.Core.Migrations
{
	internal interface IMigrationVersionChecker
	{
		bool IsLastUsedVersionSmaller(Version version);
	}
}
