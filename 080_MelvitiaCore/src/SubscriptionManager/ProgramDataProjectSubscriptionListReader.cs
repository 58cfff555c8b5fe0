namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.IO;
    using Autodesk.Common.Logging;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.RemoteFileSystem.Contracts;
    using Newtonsoft.Json;

    /// <summary>
    /// Reads the program data project subscription list which is optionally written out by an administrator.
    /// </summary>
    internal sealed class ProgramDataProjectSubscriptionListReader : ProjectSubscriptionListReaderBase, IProgramDataProjectSubscriptionListReader
    {
        // The environment only provides access to the base program data folder, the publisher contained container can only
        // be obtained using GetFolderPath with CommonApplicationData.
        private const string ContainerRelativePath = @"Autodesk\CDX\Subscriptions";

        public ProgramDataProjectSubscriptionListReader(IEnvironment environment, IFileSystem fileSystem, ILogger logger)
            : base(environment, fileSystem, logger, nameof(ProgramDataProjectSubscriptionListReader))
        {
        }

        /// <summary>
        /// The path comes from the process environment rather than IEnvironment, because only
        /// CommonApplicationData gives the publisher container; for example, the file sits under
        /// ProgramData in Autodesk\CDX\Subscriptions\ProjectSubscriptions.json.
        /// </summary>
        protected override string GetListPath()
        {
            return Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), ContainerRelativePath, "ProjectSubscriptions.json");
        }
    }
}
