using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// This class is responsible for making an override path to move files relative to when they use relationships that are outside their path.
    /// </summary>
    /// <remarks>
    /// For example, 1 -> 2 -> 3, where path 1 is /A, 2 is /B and 3 is /C. If you move /B into /C then you want to make all the relationships of /B relative to the new location.
    /// An override path is then abled to be used. This allows the server API to adjust these relationships when a Cloud Command is being called.
    /// This clas is essentially a wrapper to already exising functionality on the Cloud providers. This class however just translates the paths that are returned
    /// to the core melvitia host so when a call to this provider is made, it is able to communicate effectively what paths are affected.
    /// </remarks>
    internal class PrefixOverrideComputer
    {
        private readonly ICoreProvider _cloudProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrefixOverrideComputer"/> class.
        /// </summary>
        /// <param name="cloudProvider">Cloud Provider for fetching the information about overrided paths.</param>
        public PrefixOverrideComputer(ICoreProvider cloudProvider)
        {
            Check.IsNotNull(cloudProvider, nameof(cloudProvider));
            _cloudProvider = cloudProvider;
        }

        /// <summary>
        /// Passing a null destination sends the item paths unchanged. With a destination such as
        /// "\Sub\", each item path gets "Sub" prepended with its slashes trimmed, so "a.ipt" is
        /// sent as "Sub\a.ipt".
        /// </summary>
        public Dictionary<Autodesk.Common.IO.RelativePath, Autodesk.Common.IO.RelativePath> ComputePrefixOverride(
            IEnumerable<CoreItem> itemsToSend,
            string destinationRelativePath)
        {
            // return object
            var overridePaths = new Dictionary<Autodesk.Common.IO.RelativePath, Autodesk.Common.IO.RelativePath>();

            // convert our items from core items to relative paths format from the addin framework.
            var paths =
                destinationRelativePath == null
                    ? itemsToSend.Select(i => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath(i.RelativePath))
                    : itemsToSend
                        .Select(i => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath(
                            Path.Combine(destinationRelativePath.Trim('\\'), i.RelativePath)));

            // invoke our provider to handle getting the override path information.
            var overridingItems = this._cloudProvider.GetOverridePathPrefixForRelatedData(
                new CoreExecutionContext(),
                paths);

            // we need to clean out the destination prefix we've added above so that
            // the update/publish command understands the relative path correctly when
            // the imports are just being dragged to a sub folder and not to the root of the mount.
            foreach (var item in overridingItems)
            {
                // Keys arrive with the destination prefix added above. The values are passed
                // through as the provider returned them.
                var key = item.Key;
                if (destinationRelativePath != null)
                {
                    // This removes as many characters as the trimmed destination string holds.
                    // For "\Sub\" that is the three characters of "Sub", with the separator
                    // trimmed afterwards. The prefix is assumed to sit at the start of every
                    // returned key.
                    var newPath = key.Value.Remove(0, destinationRelativePath.Trim('\\').Length).TrimStart('\\');
                    key = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath(newPath);
                }

                // Add throws if two keys end up the same after the prefix is removed.
                overridePaths.Add(new Autodesk.Common.IO.RelativePath(key.Value), new Autodesk.Common.IO.RelativePath(item.Value.Value));
            }

            // The keys use the original relative form, so callers can match them against their own
            // item paths.
            return overridePaths;
        }
    }
}
