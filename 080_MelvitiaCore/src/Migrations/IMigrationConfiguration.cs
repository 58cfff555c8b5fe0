/*
 * Describes a migration: whether it is version based with a target version, needs authentication,
 * blocks, and its status.
 */
using System;

namespace Melvitia.Core.Migrations
{
	public interface IMigrationConfiguration
	{
		bool IsVersionBasedMigration { get; }
		Version TargetVersion { get; }
		bool RequiresAuthenticated { get; }
		MigrationStatus MigrationStatus { get; }
		bool IsBlocking { get; }
	}
}
