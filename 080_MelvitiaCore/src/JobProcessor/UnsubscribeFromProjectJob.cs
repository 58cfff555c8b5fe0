using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.JobCommands;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Job that removes the subscription to a project.
    /// </summary>
    internal sealed class UnsubscribeFromProjectJob : Job
    {
        /// <summary>
        /// The unsubscribe job info
        /// </summary>
        private readonly IUnsubscribeFromProjectJobInfo _jobInfo;

        /// <summary>
        ///     The remote file system
        /// </summary>
        private readonly IRemoteFileSystem _remoteFileSystem;

        /// <summary>
        ///     The virtual file system locator
        /// </summary>
        private readonly IVirtualFileSystemLocator _virtualFileSystemLocator;

        /// <summary>
        /// Flag indicating if this project is being unsubscribed due to previous user cleanup, which alters the job title.
        /// </summary>
        private readonly bool _isPreviousUserCleanup;

        /// <inheritdoc />
        public override bool AllowsParallelExecution => false;

        /// <summary>
        /// Instantiate a new instance of <see cref="UnsubscribeFromProjectJob"/>
        /// </summary>
        /// <param name="jobInfo">The job information.</param> 
        /// <param name="folderHash">subscribed folder object hash</param>
        /// <param name="subscription">The subscription associated with this job</param>
        /// <param name="remoteFileSystem">The remote file system</param>
        /// <param name="virtualFileSystemLocator">The virtual file system locator</param>
        /// <param name="getDependencies">The get dependencies</param>
        /// <param name="isPreviousUserCleanup">Flag to indicate if this job is for cleaning up a project with which the current user is not associated</param>
        public UnsubscribeFromProjectJob(IUnsubscribeFromProjectJobInfo jobInfo, ObjectHash folderHash, ISubscription subscription,
            IRemoteFileSystem remoteFileSystem, IVirtualFileSystemLocator virtualFileSystemLocator, Func<IEnumerable<IJob>> getDependencies, bool isPreviousUserCleanup = false)
            : base(JobFamily.Subscription, JobType.UnsubscribeFromProject, subscription.SubscriptionFolderPath, folderHash, null, getDependencies, subscription)
        {
            // Parameter null checking
            jobInfo.IsNotNull(nameof(jobInfo));
            folderHash.IsNotNull(nameof(folderHash));
            subscription.IsNotNull(nameof(subscription));
            remoteFileSystem.IsNotNull(nameof(remoteFileSystem));
            virtualFileSystemLocator.IsNotNull(nameof(virtualFileSystemLocator));
            getDependencies.IsNotNull(nameof(getDependencies));

            _jobInfo = jobInfo;
            _remoteFileSystem = remoteFileSystem;
            _virtualFileSystemLocator = virtualFileSystemLocator;
            _isPreviousUserCleanup = isPreviousUserCleanup;
        }

        /// <summary>
        /// Gets the name of the project being removed from subscription.
        /// </summary>
        public string ProjectName => Subscription.SubscriptionName.Value;

        /// <inheritdoc />
        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            if (!await _virtualFileSystemLocator.WaitForMountedDrive(Subscription.DriveType, 20000).ConfigureAwait(false))
            {
                throw new ExpectedException(Resources.SubscriptionProjectJob_DriveNotMountedError);
            }

            // Cancel any operations that the melvitia subscriber has going. We should stop polling for the remote file system to
            // be able to mount.
            await _remoteFileSystem.CancelRemoteFileSystemSubscriberAsync(Subscription.FolderId).ConfigureAwait(false);

            if (!await _jobInfo.OnCompletionAsync(Subscription, cancellationToken).ConfigureAwait(false))
            {
                throw new ExpectedException(Resources.SubscriptionProjectJob_UnsubscribeError);
            }
        }

        /// <inheritdoc />
        public override string GetTitle()
        {
            var jobTitleTemplate = _isPreviousUserCleanup
                ? Resources.UnsubscribeFromProjectPreviousUserTitle
                : Resources.UnsubscribeFromProjectTitle;

            return string.Format(CultureInfo.CurrentCulture, jobTitleTemplate, ProjectName);
        }

        /// <inheritdoc />
        public override string GetDescription()
        {
            return _descriptionProvider.GetJobText(this);
        }

        /// <inheritdoc />
        protected override IReadOnlyList<JobCommandId> GetOrderedCommandIds()
        {
            return new[] { JobCommandId.RetrySubscriptionError, JobCommandId.RemoveSubscriptionError, JobCommandId.SupportDiagnostics };
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"Unsubscribe from project: {ProjectName}";
        }

        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();

        /// <summary>
        /// Part of the Job Description Provider, a set of classes which checks to make sure we document the need for our Job
        /// resource strings.
        /// </summary>
        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<UnsubscribeFromProjectJob>
        {
            public DescriptionProvider()
                : base(
                    Resources.UnsubscribeFromProjectQueuedDescription,
                    Resources.UnsubscribeFromProjectRunningDescription,
                    Resources.UnsubscribeFromProjectCompletedDescription,
                    Resources.UnsubscribeFromProjectHistoricalDescription,
                    Resources.UnsubscribeFromProjectErrorDescription)
            {
            }
        }
    }
}
