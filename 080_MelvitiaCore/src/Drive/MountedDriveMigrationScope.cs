/*
 * Resolves the migrations manager and subscriptions migrator from a mounted drive's scoped service
 * provider when the scope is created, and discards the results. The point is that resolving them
 * creates them within that drive's scope. Nothing is held, so teardown does nothing.
 */
using System;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core.Migrations;
using Microsoft.Extensions.DependencyInjection;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Drive
{
    internal class MountedDriveMigrationScope : IMountedDriveScope
    {
        /// <summary>
        /// Same priority value as the analytics scope.
        /// </summary>
        public int InitializationPriority => int.MaxValue;

        public Task ScopeCreatedAsync(IServiceProvider scopedServiceProvider, IMountedDrive drive)
        {
            scopedServiceProvider.GetService<IMigrationsManager>().GetNonNullOrThrow(nameof(IMigrationsManager), nameof(ScopeCreatedAsync));
            scopedServiceProvider.GetService<ISubscriptionsMigrator>().GetNonNullOrThrow(nameof(ISubscriptionsMigrator), nameof(ScopeCreatedAsync));
            return Task.CompletedTask;
        }

        /// <summary>Nothing is held for the drive, so there is nothing to release.</summary>
        public void ScopeDestroyed()
        {
        }
    }
}
