/*
 * Builds permission-apply jobs for single subscriptions. One factory instance holds the
 * permission, tree, evaluation, file-attribute, drive-setting and modal-activity services plus the
 * logger, and hands the same instances to every job it creates. Per call, the subscription, its
 * sync store and its property cache come from the supplied subscription info.
 */
using SyncEngine;

namespace Melvitia.Core.JobProcessor
{
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Core.Permissions;
    using Melvitia.Core.Permissions.Tree;
    using Melvitia.Core.Utils;
    using System;
    using System.Collections.Generic;

    internal sealed class PermissionsJobFactory : IPermissionsJobFactory
    {
        private readonly IPermissionsManager _permissionsManager;
        private readonly IPermissionTreeBuilder _treeBuilder;
        private readonly IPermissionEvaluator _evaluator;
        private readonly IFileAttributeSetter _fileAttributeSetter;
        private readonly IDriveSettings _driveSettings;
        private readonly IModalActivityReader _modalActivityReader;
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly ILogger _logger;

        public PermissionsJobFactory(
            IPermissionsManager permissionsManager,
            IPermissionTreeBuilder treeBuilder,
            IPermissionEvaluator evaluator,
            IFileAttributeSetter fileAttributeSetter,
            IDriveSettings driveSettings,
            IModalActivityReader modalActivityReader,
            IModalActivityWriter modalActivityWriter,
            ILogger logger)
        {
            _permissionsManager = permissionsManager;
            _treeBuilder = treeBuilder;
            _evaluator = evaluator;
            _fileAttributeSetter = fileAttributeSetter;
            _driveSettings = driveSettings;
            _modalActivityReader = modalActivityReader;
            _modalActivityWriter = modalActivityWriter;
            _logger = logger;
        }

        /// <summary>
        /// Returns a new job on each call, so jobs for different subscriptions share the injected
        /// services but each gets its own subscription, store and apply request.
        /// </summary>
        public IJob CreateJob(
            ISubscriptionInfo subscriptionInfo,
            PermissionApplyRequest applyRequest,
            Func<IEnumerable<IJob>> getDependencies)
        {
            Check.IsNotNull(subscriptionInfo, nameof(subscriptionInfo));
            // getDependencies is handed to the job without being invoked here, so which jobs count
            // as dependencies is decided whenever the job calls it, not at creation.
            Check.IsNotNull(getDependencies, nameof(getDependencies));

            // Subscription and store are read once here, and the job keeps the objects returned at
            // this moment.
            var subscription = subscriptionInfo.Subscription;
            var store = subscriptionInfo.SyncStoreAccess.Store;

            return new PermissionsJob(
                subscription,
                applyRequest,
                _permissionsManager,
                _treeBuilder,
                _evaluator,
                _fileAttributeSetter,
                _driveSettings,
                store,
                subscriptionInfo.PropertyCache,
                _modalActivityReader,
                _modalActivityWriter,
                getDependencies,
                _logger);
        }
    }
}
