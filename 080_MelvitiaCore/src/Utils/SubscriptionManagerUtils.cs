using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.Utils
{
    /// <summary>
    /// Extension helpers for subscription names and local paths. Uniqueness is checked per full
    /// relative path, so the same folder name may repeat under different parents.
    /// </summary>
    public static class SubscriptionManagerUtils
    {
        /// <summary>
        /// Returns true if there is a subscribe or unsubscribe operation in progress.
        /// </summary>
        /// <param name="subscriptionManager">Reference to the subscription manager.</param>
        public static bool IsSubscribeOrUnsubscribeInProgress(this IReadOnlySubscriptionManager subscriptionManager)
        {
            // Takes a snapshot of all subscriptions, then applies the enumerable overload below.
            return subscriptionManager.GetAll().IsSubscribeOrUnsubscribeInProgress();
        }

        /// <summary>
        /// Returns true if there is a subscribe or unsubscribe operation in progress.
        /// </summary>
        /// <param name="subscriptions">Reference to the subscription manager.</param>
        public static bool IsSubscribeOrUnsubscribeInProgress(this IEnumerable<ISubscription> subscriptions)
        {
            // One subscription in either transitional state is enough. An empty set yields false.
            return subscriptions.Subscribing().Any() || subscriptions.Unsubscribing().Any();
        }

        /// <summary>
        /// Given a list of projects that may or may not conflict with our current subscription list,
        /// create a new list that will not conflict. If a project needs its name changed, we'll employ a typical
        /// suffixing scheme that will avoid conflicts: "Firehouse" becomes "Firehouse (2)".
        /// </summary>
        /// <param name="subscriptionFactory">The subscription factory, used for rebuilding the subscription argument if it needed to change.</param>
        /// <param name="candidates">Our list of new contenders. This may or may not conflict with existing subscriptions.</param>
        /// <param name="existingSubscriptions">The existing subscription set, against which the new set will be compared for potential conflicts.</param>
        /// <returns>An enumeration of the candidate set, modified where necessary to not conflict with the existing set.</returns>
        internal static IReadOnlyCollection<ISubscription> EnforceUniqueNames(
            ISubscriptionFactory subscriptionFactory,
            IEnumerable<ISubscription> candidates,
            IEnumerable<ISubscription> existingSubscriptions)
        {
            // Only the factory is checked. A null candidates or existingSubscriptions throws
            // later, when the loops first enumerate it.
            Check.IsNotNull(subscriptionFactory, nameof(subscriptionFactory));
            // duplicate the projects so we don't alter the input.
            var consolidatedSubscriptions = new List<ISubscription>();

            // To know which paths already exist, we'll recreate them or fetch from prior results as we go.
            var pathToFolderMap = new Dictionary<SyncObjectId, ISubscriptionFolder>();
            // Holds every cumulative folder path, for example "A", "A/B", "A/B/C", so a conflict
            // is detected only among siblings under the same parent.
            var existingPaths = new HashSet<RelativePath>();

            // Existing subscriptions are registered first, so their names always win and only
            // candidates get renamed.
            foreach (var project in existingSubscriptions)
            {
                // get the path, one folder deep at a time.
                var path = string.Empty;
                // Folders are walked root-first. Each folder's path is built on top of the
                // previous one, so the order of Folders must be parent before child.
                foreach (var subscriptionFolder in project.Folders)
                {
                    // Keyed by folder id. A candidate folder that already exists keeps the
                    // existing name instead of being renamed a second time.
                    pathToFolderMap[subscriptionFolder.Id.UniqueId] = subscriptionFolder;
                    // The cast goes through the display name, which is then joined onto the parent
                    // path built so far.
                    path = Path.Combine(path, (RelativePath)subscriptionFolder.Name);
                    existingPaths.Add(new RelativePath(path));
                }
            }

            // now go through the candidates and enforce name uniqueness.
            foreach (var candidate in candidates)
            {
                // start with no path.
                var parentPath = new RelativePath("");
                // The rebuilt folder chain for this candidate. It replaces the candidate's folders
                // once the loop is done.
                var subscriptionFolders = new List<ISubscriptionFolder>();
                // loop through each folder in the candidate set.
                // since all project folders are included in our list, we can ask about parents.
                foreach (var candidateFolder in candidate.Folders)
                {
                    var newSubscriptionFolder = candidateFolder;
                    // Create a new path from this folder to figure out the unique name.
                    var candidateFolderPath = new RelativePath(Path.Combine(parentPath, (RelativePath)candidateFolder.Name));
                    // first, see if there is a method already in our consolidation map that lets us know the final decision.
                    if (pathToFolderMap.TryGetValue(candidateFolder.Id.UniqueId, out var existingFolder))
                    {
                        // We've already decided on this folder, either deliberately or by accident.  In neither case should we alter the decision.
                        newSubscriptionFolder = candidateFolder.ChangeName(existingFolder.Name);
                        candidateFolderPath = new RelativePath(Path.Combine(parentPath, (RelativePath)existingFolder.Name));
                    }
                    else
                    {
                        // It's time for us to make a new decision.
                        if (existingPaths.Contains(candidateFolderPath))
                        {
                            // we've got a name conflict, so fix this here.
                            var newName = ComputeUniqueName(parentPath, (RelativePath)candidateFolder.Name, existingPaths);
                            // The parent path stays unchanged; only the last segment takes the
                            // suffixed name, so children later nest under the renamed folder.
                            candidateFolderPath = new RelativePath(Path.Combine(parentPath, newName));
                            newSubscriptionFolder = candidateFolder.ChangeName(new FileSystemName(newName));
                        }

                        // in either case, that path is now existing, and we want to start our folder comparison here the next time.
                        existingPaths.Add(candidateFolderPath);
                    }

                    // Recording the decision here means a later candidate that shares this folder
                    // id reuses the same name. Without it, the shared folder could be suffixed
                    // once per candidate.
                    pathToFolderMap[candidateFolder.Id.UniqueId] = newSubscriptionFolder; // this avoids loops in the loop.
                    // Children of this folder are resolved against its final name, which may be
                    // suffixed.
                    parentPath = candidateFolderPath;
                    subscriptionFolders.Add(newSubscriptionFolder);
                }

                // recreate the candidate with the new names.
                var consolidated = subscriptionFactory.ChangeFolders(candidate, subscriptionFolders);
                consolidatedSubscriptions.Add(consolidated);
            }

            // The output keeps the order of the candidates, one entry per candidate.
            return consolidatedSubscriptions;
        }

        /// <summary>
        /// Computes a unique name by suffixing the given base name with an incrementing number until
        /// it is not in the given hashset.
        /// </summary>
        internal static string ComputeUniqueName(RelativePath parentPath, string baseName, HashSet<RelativePath> existingPaths)
        {
            // A name is taken when parent plus name is already a known path. Example: with
            // "Firehouse" and "Firehouse (1)" taken, the result is "Firehouse (2)".
            return FindUniqueSuffixedName(baseName, name =>
            {
                var path = new RelativePath(Path.Combine(parentPath, name));
                return existingPaths.Contains(path);
            });
        }

        /// <summary>
        /// Finds a unique suffixed name by iterating a counter until the provided name is not taken.
        /// </summary>
        private static string FindUniqueSuffixedName(string baseName, Func<string, bool> isTaken)
        {
            // The counter starts at 1, so the first try is "Name (1)". The base name itself is
            // never returned from here.
            var count = 1;
            string newName;
            do
            {
                // There is no upper bound. The loop ends only when isTaken returns false, so a
                // predicate that is always true never returns.
                newName = $"{baseName} ({count++})";
            } while (isTaken(newName));

            return newName;
        }

        /// <summary>
        /// Generates a unique local path by suffixing the base path with an incrementing number until
        /// an unused path is found.
        /// </summary>
        internal static string ComputeUniqueLocalPath(
            string basePath,
            string projectId,
            Func<string, string, bool> isLocalPathTaken
        )
        {
            // The unsuffixed path is kept when it is free.
            if (!isLocalPathTaken(basePath, projectId))
            {
                return basePath;
            }

            // A root path such as "C:\" has no directory name. That case is rejected because a
            // sibling cannot be built.
            var parent = Path.GetDirectoryName(basePath)
                ?? throw new ArgumentException("basePath must contain a parent directory", nameof(basePath));

            // Only the last segment is suffixed, so the new path is a sibling of basePath, for
            // example "C:\Work\Proj (1)".
            var newName = FindUniqueSuffixedName(Path.GetFileName(basePath), name =>
            {
                var newPath = Path.Combine(parent, name);
                return isLocalPathTaken(newPath, projectId);
            });

            return Path.Combine(parent, newName);
        }
    }
}
