/*
 * Takes a ProcessLifecycleLockUpdater, checks only that it is not null, and stores nothing; the
 * type has no other members.
 */
namespace CloudFileApi
{
    using Melvitia.Common.Contracts.Interfaces;

    using Autodesk.Extensions;


    internal sealed class CreateOnScopeCreatedDependencies : ICreateOnScopeCreatedDependencies
    {
        public CreateOnScopeCreatedDependencies(ProcessLifecycleLockUpdater processLifecycleLockUpdater)
        {
            Check.IsNotNull(processLifecycleLockUpdater, nameof(processLifecycleLockUpdater));
        }
    }
}
