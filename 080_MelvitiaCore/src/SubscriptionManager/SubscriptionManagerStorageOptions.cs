/*
 * Supply the file locations of two subscription databases, the CW cache and the other subscription
 * cache. When no location is given, each falls back to the same per-user Autodesk\Desktop
 * Connector\Data folder under local application data, and the two differ only in file name.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq.Expressions;

using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Contracts;

using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;
using Microsoft.Extensions.Options;
using Melvitia.Common.Contracts.DependencyInjection;

namespace Melvitia.Core.SubscriptionManager
{
    public class SubscriptionManagerCWStorageOptions : ISubscriptionManagerCWStorageOptions
    {
        public SubscriptionManagerCWStorageOptions(IFilePath databaseLocation)
        {
            // A null location, including the one from the parameterless constructor, resolves the
            // default path at construction time.
            DatabaseLocation = databaseLocation ?? new FilePath(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Autodesk",
                    "Desktop Connector",
                    "Data",
                    DatabaseName));
        }

        public SubscriptionManagerCWStorageOptions()
            : this(null)
        {
        }

        public IFilePath DatabaseLocation { get; }

        /// <summary>
        /// Differs from SubscriptionManagerStorageOptions.DatabaseName, so the two stores keep
        /// separate files in the same default folder.
        /// </summary>
        public static string DatabaseName => "subscription-cw-cache.db";
    }

    public class SubscriptionManagerStorageOptions : ISubscriptionManagerStorageOptions
    {
        public SubscriptionManagerStorageOptions(IFilePath databaseLocation)
        {
            DatabaseLocation = databaseLocation ?? new FilePath(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Autodesk",
                    "Desktop Connector",
                    "Data",
                    DatabaseName));
        }

        public SubscriptionManagerStorageOptions()
            : this(null)
        {
        }

        /// <summary>
        /// Either the caller's path or the default built in the constructor; it never changes
        /// afterwards.
        /// </summary>
        public IFilePath DatabaseLocation { get; }

        public static string DatabaseName => "subscription-cache.db";
    }
}
