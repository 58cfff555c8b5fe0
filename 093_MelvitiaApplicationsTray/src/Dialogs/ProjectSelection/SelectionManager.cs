/*
 * Holds three subscription lists for the project selection view model: the current selection, the
 * failed subscriptions, and the ones that failed to unsubscribe. Each list is rebuilt through the
 * subscription factory at construction. View models are matched against entries by drive type,
 * ignoring case, and by folder unique id. The ISubscription overloads use the list's own equality
 * through Contains and Remove instead. Both Select overloads add an item only when their matching
 * IsSelected is false. IsError looks up the failed list by drive type and unique id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    /// <summary>
    /// Ugly class which helps manage a selection of items in the ProjectSelectionViewModel class
    /// </summary>
    internal class SelectionManager
    {
        private readonly ISubscriptionFactory _subscriptionFactory;
        private readonly List<ISubscription> _subscriptions;
        private readonly List<ISubscription> _failedSubscriptions;
        private readonly List<ISubscription> _failedToUnsubscribeSubscriptions;

        public SelectionManager(ISubscriptionFactory subscriptionFactory, IEnumerable<ISubscription> currentSubscriptions, IEnumerable<ISubscription> failedSubscriptions, IEnumerable<ISubscription> failedToUnsubscribeSubscriptions)
        {
            Check.IsNotNull(currentSubscriptions, nameof(currentSubscriptions));
            Check.IsNotNull(failedSubscriptions, nameof(failedSubscriptions));
            Check.IsNotNull(failedToUnsubscribeSubscriptions, nameof(failedToUnsubscribeSubscriptions));
            Check.IsNotNull(subscriptionFactory, nameof(subscriptionFactory));

            _subscriptionFactory = subscriptionFactory;

            // Each input is passed through CreateSubscription, so the lists store whatever the
            // factory returns for that input's drive type and folders. IsSelected(ISubscription)
            // and Deselect(ISubscription) compare against those stored items.
            _subscriptions = currentSubscriptions.Select(CreateSubscription).ToList();
            _failedSubscriptions = failedSubscriptions.Select(CreateSubscription).ToList();
            _failedToUnsubscribeSubscriptions = failedToUnsubscribeSubscriptions.Select(CreateSubscription).ToList();
        }

        private ISubscription CreateSubscription(ISubscription sc)
        {
            return CreateSubscription(sc.DriveType, sc.Folders);
        }

        private ISubscription CreateSubscription(string driveType, IReadOnlyCollection<ISubscriptionFolder> folders)
        {
            return _subscriptionFactory.CreateInitialSubscription(driveType, folders);
        }

        private ISubscription ViewModelToCandidate(SubscriptionEntryViewModel vm)
        {
            // Builds a candidate from the view model's file system type and its folder hierarchy,
            // for Select to add.
            return CreateSubscription(vm.RemoteFileSystem.RemoteFileSystemType, vm.GetFolderHierarchy());
        }

        private static bool DoesViewModelMatchSubscription(SubscriptionEntryViewModel vm, ISubscription sc)
        {
            // When the view model has no Folder, the null-conditional gives null here, and that
            // null is passed to GetNonNullOrThrow.
            var id = ExceptionUtils.GetNonNullOrThrow(vm.Folder?.Id.UniqueId, "folderUniqueId", "DoesViewModelMatchSubscription");
            var subscriptionUniqueId = new SubscriptionUniqueId(id.Value); // SubscriptionViewModel has TWO ID's, we must be careful here

            return vm.RemoteFileSystem.RemoteFileSystemType.Equals(sc.DriveType, StringComparison.OrdinalIgnoreCase)
                && sc.UniqueId == subscriptionUniqueId;
        }

        public static bool DoesSubscriptionMatch(ISubscription a, ISubscription b)
        {
            // A null b returns false, but a is dereferenced without a check. The drive type
            // comparison ignores case, while the unique ids are compared with ==.
            return b != null && a.DriveType.Equals(b.DriveType, StringComparison.OrdinalIgnoreCase) && a.UniqueId == b.UniqueId;
        }

        public void Deselect(SubscriptionEntryViewModel e)
        {
            // RemoveAll drops every entry that matches the view model, not just the first one.
            _subscriptions.RemoveAll(sc => DoesViewModelMatchSubscription(e, sc));
        }

        public void Deselect(ISubscription e)
        {
            // List.Remove uses the list's equality and removes only the first equal entry.
            _subscriptions.Remove(e);
        }

        public bool IsSelected(SubscriptionEntryViewModel e)
        {
            return _subscriptions.Exists(sc => DoesViewModelMatchSubscription(e, sc));
        }

        public bool IsSelected(ISubscription e)
        {
            return _subscriptions.Contains(e);
        }

        public void Select(SubscriptionEntryViewModel e)
        {
            // Duplicates are detected by drive type and folder id; only then is a new
            // factory-built candidate appended.
            if (IsSelected(e) == false)
            {
                _subscriptions.Add(ViewModelToCandidate(e));
            }
        }

        public void Select(ISubscription e)
        {
            if (IsSelected(e) == false)
            {
                _subscriptions.Add(e);
            }
        }

        public bool IsError(ISubscription e)
        {
            // Each failed entry is passed as the first argument, so a null e simply returns false.
            return _failedSubscriptions.Exists(sc => DoesSubscriptionMatch(sc, e));
        }

        /// <summary>
        /// Gets the subscriptions
        /// </summary>
        public IReadOnlyCollection<ISubscription> Subscriptions => _subscriptions;

        /// <summary>
        /// Gets the failed subscriptions.
        /// </summary>
        public IReadOnlyCollection<ISubscription> FailedSubscriptions => _failedSubscriptions;

        /// <summary>
        /// Gets the failed to unsubscribe subscriptions.
        /// </summary>
        public IReadOnlyCollection<ISubscription> FailedToUnsubscribeSubscriptions => _failedToUnsubscribeSubscriptions;
    }
}
