/*
 * Carries the state of one command (parent window handle, task id, execution id with its context
 * logger, external application details, case-insensitive additional instructions, command id and
 * two path caches) and converts it to the host-views ExecutionContext. Every constructor ends in
 * the five-argument constructor, which either borrows caches, execution id and logger from a
 * shared context or creates new ones; some outer constructors then replace ExecutionId and Logger.
 * Clone builds a context with new caches and a new execution id, then copies instructions and
 * command id across. Equality and hashing use TaskId alone. The nested ExternalApplicationInfo
 * describes the calling process, fills "U" for unknown values and packs entry codes into the
 * bitness string for host views.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Process;
using Melvitia.Server.Core.Caches;
using Melvitia.Server.Core.Utils;
using ExecutionContext = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Represents a command execution context that can be passed around between provider methods, operations, job handlers, etc.
    /// Created as the <see cref="ExecutionContext"/> class was being too restricted by the MafAdapter layer but still needing
    /// to be mapped for executing and verifying triggers.
    /// </summary>
    internal class CoreExecutionContext : IExecutionContext
    {
        /// <summary>
        /// Keys are compared with OrdinalIgnoreCase in every constructor path, so "Key" and "key"
        /// address one entry and the last write wins.
        /// </summary>
        private readonly Dictionary<string, string> _additionalInstructions;

        /// <summary>
        /// Names of the additional instructions that legacy data sources read.
        /// </summary>
        internal enum LegacyParameterKey
        {
            PathPrefixOverride,
        }

        /// <summary>
        /// Uses a zero window handle, a new random task id and a default ExternalApplicationInfo.
        /// It chains through the four-argument constructor, so the final ExecutionId and Logger
        /// come from that constructor's body.
        /// </summary>
        internal CoreExecutionContext(IDictionary<string, string> additionalInstructions = null)
            : this(IntPtr.Zero, Guid.NewGuid(), new ExternalApplicationInfo(), additionalInstructions)
        {
        }

        /// <summary>
        /// Only the window handle is supplied; task id, external application and instructions take
        /// the same defaults as the internal constructor.
        /// </summary>
        public CoreExecutionContext(IntPtr parentWindowHandle)
            : this(parentWindowHandle, Guid.NewGuid(), new ExternalApplicationInfo())
        {
        }

        /// <summary>
        /// Keeps the source's window handle and task id but not its command id, execution id or
        /// external application: a default ExternalApplicationInfo is used and a new execution id
        /// is generated.
        /// </summary>
        public CoreExecutionContext(ExecutionContext source)
            : this(source.ParentWindowHandle, source.TaskId, new ExternalApplicationInfo())
        {
            // A null instruction set leaves the dictionary empty; copied keys overwrite any
            // case-insensitive duplicates one by one.
            if (source.AdditionalInstructions != null)
            {
                foreach (KeyValuePair kvp in source.AdditionalInstructions)
                {
                    _additionalInstructions[kvp.Key] = kvp.Value;
                }
            }
        }

        /// <summary>
        /// The inner constructor gets a null shared context, so it creates caches and an execution
        /// id with logger; this body then replaces both with a second freshly generated pair, and
        /// that second pair is the one kept.
        /// </summary>
        public CoreExecutionContext(IntPtr parentWindowHandle, Guid taskId, ExternalApplicationInfo externalApplication, IDictionary<string, string> additionalInstructions = null)
            : this(parentWindowHandle, taskId, null, externalApplication, additionalInstructions)
        {
            (Guid executionId, ILogger logger) = CreateContextLogger();
            ExecutionId = executionId;
            Logger = logger;
        }

        /// <summary>
        /// Overload used in Server, because sometimes the Logger and ExecutionId are pre-generated
        /// </summary>
        public CoreExecutionContext(
            IntPtr parentWindowHandle,
            ILogger logger,
            Guid executionId,
            Guid taskId,
            ExternalApplicationInfo externalApplication,
            IDictionary<string, string> additionalInstructions = null)
            : this(parentWindowHandle, taskId, null, externalApplication, additionalInstructions)
        {
            // Caches are still newly created by the inner constructor; only the generated logger
            // and execution id are replaced. A null logger stays null.
            Logger = logger;
            ExecutionId = executionId;
        }

        /// <summary>
        /// Every other constructor ends up here, and Clone reaches it too.
        /// </summary>
        public CoreExecutionContext(IntPtr parentWindowHandle,
                                    Guid taskId,
                                    CoreExecutionContext sharedContext,
                                    ExternalApplicationInfo externalApplication,
                                    IDictionary<string, string> additionalInstructions = null)
        {
            ParentWindowHandle = parentWindowHandle;
            TaskId = taskId;
            // The instructions are copied into a new dictionary, so later changes to the caller's
            // dictionary do not reach this context. If the source dictionary holds two keys that
            // differ only by case, the case-insensitive copy throws ArgumentException.
            _additionalInstructions = additionalInstructions != null ? new Dictionary<string, string>(additionalInstructions, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // When a shared context is given, both contexts use the same cache objects and log
            // under the same execution id.
            if (sharedContext != null)
            {
                GetOrCreateFolderCache = sharedContext.GetOrCreateFolderCache;
                GetItemsByPathCache = sharedContext.GetItemsByPathCache;
                ExecutionId = sharedContext.ExecutionId;
                Logger = sharedContext.Logger;
            }
            else
            {
                GetOrCreateFolderCache = new GetOrCreateFolderCache();
                // The cache receives this context before ExternalApplication,
                // SyncedInventorProjectFiles and CommandId are assigned below.
                GetItemsByPathCache = new GetItemsByPathCache(this);
                (Guid executionId, ILogger logger) = CreateContextLogger();
                ExecutionId = executionId;
                Logger = logger;
            }

            // A null external application falls back to the default info with id -1.
            ExternalApplication = externalApplication ?? new ExternalApplicationInfo();

            // The bag is always new, even when a shared context supplies the caches.
            SyncedInventorProjectFiles = new ConcurrentBag<string>();

            // CommandId starts empty rather than null; callers inside the assembly set it later
            // through the internal setter.
            CommandId = string.Empty;
        }

        /// <summary>
        /// Generates the execution id and a context logger tagged with it; ToHostViewsContext
        /// passes that id on.
        /// </summary>
        private (Guid executionId, ILogger logger) CreateContextLogger()
        {
            var executionId = Guid.NewGuid();

            // If the static logger is not set, the logger is null but an execution id is still
            // returned.
            var logger = Server.Core.Utils.Logging.Logger?.CreateContextLogger(null, new[] { KeyValuePairUtils.CreateStringPair("ExecutionId", executionId) });

            return (executionId, logger);
        }

        IntPtr IExecutionContext.ParentWindowHandle => this.ParentWindowHandle;

        IEnumerable<KeyValuePair<string, string>> IExecutionContext.AdditionalInstructions => this.AdditionalInstructions;

        string IExecutionContext.CommandId => this.CommandId;

        /// <summary>
        /// The interface's WorkflowId is the TaskId.
        /// </summary>
        Guid IExecutionContext.WorkflowId => this.TaskId;

        IApplicationInfo IExecutionContext.ExternalApplicationInfo => this.ExternalApplication;

        public IntPtr ParentWindowHandle { get; internal set; }

        public ILogger Logger { get; }

        public Guid ExecutionId { get; }

        public Guid TaskId { get; }

        public ExternalApplicationInfo ExternalApplication { get; }

        /// <summary>
        /// Exposes the private dictionary as a read-only view; Clone writes into a clone's field
        /// directly.
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, string> AdditionalInstructions => _additionalInstructions;

        public string CommandId { get; internal set; }

        public GetOrCreateFolderCache GetOrCreateFolderCache { get; private set; }

        public IGetItemsByPathCache GetItemsByPathCache { get; private set; }

        public ConcurrentBag<string> SyncedInventorProjectFiles { get; private set; }

        /// <summary>
        /// Maps null to null, true to "64" and false to "32"; ExternalApplicationInfo later turns a
        /// null or blank bitness into "U".
        /// </summary>
        private static string GetBitness(bool? is64Bit)
        {
            if (!is64Bit.HasValue)
            {
                return null;
            }

            return is64Bit.Value ? "64" : "32";
        }

        /// <summary>
        /// Converts each instruction into the host-views KeyValuePair type, and the external
        /// application through ToHostViews, which folds the entry code into the bitness string.
        /// </summary>
        public ExecutionContext ToHostViewsContext()
        {
            var instructions = AdditionalInstructions
                .Select(i => new KeyValuePair(i.Key, i.Value))
                .ToArray();

            return new ExecutionContext(
                ParentWindowHandle,
                instructions,
                TaskId,
                ExternalApplication.ToHostViews(),
                CommandId,
                ExecutionId);
        }

        /// <summary>
        /// The clone gets the same window handle, task id and ExternalApplicationInfo instance, but
        /// new caches, a new execution id and logger, and a new project-file bag. Instructions are
        /// layered so arguments win: with original {A:1, B:2} and argument {B:3}, the constructor
        /// first holds {B:3}, the original's entries give {A:1, B:2}, and replaying the argument
        /// gives {A:1, B:3}.
        /// </summary>
        public CoreExecutionContext Clone(IDictionary<string, string> additionalInstructions = null)
        {
            var clonedContext = new CoreExecutionContext(ParentWindowHandle, TaskId, ExternalApplication, additionalInstructions);

            foreach (KeyValuePair<string, string> kvp in AdditionalInstructions)
            {
                clonedContext._additionalInstructions[kvp.Key] = kvp.Value;
            }

            if (additionalInstructions != null)
            {
                foreach (KeyValuePair<string, string> kvp in additionalInstructions)
                {
                    clonedContext._additionalInstructions[kvp.Key] = kvp.Value;
                }
            }

            clonedContext.CommandId = CommandId;

            return clonedContext;
        }

        /// <summary>
        /// Two contexts are equal when their TaskIds match, so a clone equals its original; any
        /// object that is not a CoreExecutionContext compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as CoreExecutionContext;
            if (other == null)
            {
                return false;
            }

            return other.TaskId.Equals(TaskId);
        }

        public override int GetHashCode()
        {
            return TaskId.GetHashCode();
        }

        /// <summary>
        /// Full process details are used only when process data is present with an Id above zero;
        /// otherwise the entry-only constructor leaves id -1 and the name, version and bitness
        /// null.
        /// </summary>
        public static ExternalApplicationInfo CreateExternalApplicationInfo(ProcessData processData, string extEntryAbbreviation, string extEntryVersionAbbreviation, int extEntryOperationIndex)
        {
            if (processData != null && processData.Id > 0)
            {
                // A missing product version becomes an empty string, which VersionNumber later
                // reports as null.
                string extAppVersion = processData.Version?.ProductVersion ?? string.Empty;

                return new ExternalApplicationInfo(processData.Id, processData.Name, processData.AlternateProcessName, extAppVersion, GetBitness(processData.Is64Bit), extEntryAbbreviation, extEntryVersionAbbreviation, extEntryOperationIndex);
            }

            return new ExternalApplicationInfo(extEntryAbbreviation, extEntryVersionAbbreviation, extEntryOperationIndex);
        }

        /// <summary>
        /// Describes the external process and the entry point that started the command; "U" marks
        /// values that are unknown.
        /// </summary>
        internal class ExternalApplicationInfo : IApplicationInfo
        {
            /// <summary>
            /// The default entry abbreviation is "P", while the three-argument constructor turns a
            /// blank abbreviation into "U". Bitness stays null here and is shown as "U" only by
            /// ToHostViews.
            /// </summary>
            internal ExternalApplicationInfo()
            {
                ExternalApplicationId = -1;
                ExternalEntryAbbreviation = "P";
                ExternalEntryVersionAbbreviation = "U";
                ExternalEntryOperationIndex = -1;
            }

            public ExternalApplicationInfo(string extEntryAbbreviation, string extEntryVersionAbbreviation, int extEntryOperationIndex)
                : this()
            {
                // Null, empty or whitespace abbreviations become "U"; the operation index is
                // stored as given, even if negative.
                ExternalEntryAbbreviation = string.IsNullOrWhiteSpace(extEntryAbbreviation) ? "U" : extEntryAbbreviation;
                ExternalEntryVersionAbbreviation = string.IsNullOrWhiteSpace(extEntryVersionAbbreviation) ? "U" : extEntryVersionAbbreviation;
                ExternalEntryOperationIndex = extEntryOperationIndex;
            }

            public ExternalApplicationInfo(int extAppId, string extAppName, string extAppAltName, string extAppVersion, string extAppBitness, string extEntryAbbreviation, string extEntryVersionAbbreviation, int extEntryOperationIndex)
                : this(extEntryAbbreviation, extEntryVersionAbbreviation, extEntryOperationIndex)
            {
                ExternalApplicationId = extAppId;
                ExternalApplicationName = extAppName;
                ExternalApplicationAlternateName = extAppAltName;
                ExternalApplicationVersion = extAppVersion;
                // Name and alternate name may stay null; only a blank bitness is replaced, by "U".
                ExternalApplicationBitness = string.IsNullOrWhiteSpace(extAppBitness) ? "U" : extAppBitness;
            }

            public int ExternalApplicationId { get; private set; }

            public string ExternalApplicationName { get; private set; }

            public string ExternalApplicationAlternateName { get; private set; }

            /// <summary>
            /// Prefers the alternate process name when it has non-whitespace text; otherwise it
            /// returns the plain name, which may be null.
            /// </summary>
            public string ExternalApplicationNameForLogging
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace(ExternalApplicationAlternateName))
                    {
                        return ExternalApplicationAlternateName;
                    }

                    return ExternalApplicationName;
                }
            }

            public string ExternalApplicationVersion { get; private set; }

            public string ExternalApplicationBitness { get; private set; }

            public string ExternalEntryAbbreviation { get; private set; }

            public string ExternalEntryVersionAbbreviation { get; private set; }

            public int ExternalEntryOperationIndex { get; private set; }

            /// <summary>
            /// Any negative index, including the default -1, is shown as "U"; other values are
            /// formatted with the current culture.
            /// </summary>
            public string ExternalEntryOperationIndexAsString => ExternalEntryOperationIndex >= 0 ? ExternalEntryOperationIndex.ToString(CultureInfo.CurrentCulture) : "U";

            int IApplicationInfo.ProcessId => this.ExternalApplicationId;

            string IApplicationInfo.Name => this.ExternalApplicationName;

            string IApplicationInfo.AlternateProcessName => this.ExternalApplicationAlternateName;

            Version IApplicationInfo.VersionNumber
            {
                get
                {
                    if (string.IsNullOrEmpty(this.ExternalApplicationVersion))
                    {
                        return null;
                    }

                    // Version parsing throws on a string it cannot parse, so the empty string
                    // supplied when the process has no product version is handled above.
                    return new Version(ExternalApplicationVersion);
                }
            }

            string IApplicationInfo.Bitness => this.ExternalApplicationBitness;

            /// <summary>
            /// Combines bitness and entry code into one string. With bitness "64", entry "P",
            /// version "U" and index -1 the result is "64.P.U.U"; a default instance, whose bitness
            /// is null, gives "U.P.U.U".
            /// </summary>
            public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalApplicationInfo ToHostViews()
            {
                string bitness = string.IsNullOrWhiteSpace(this.ExternalApplicationBitness) ? "U" : this.ExternalApplicationBitness;
                string entryCode = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}", this.ExternalEntryAbbreviation, this.ExternalEntryVersionAbbreviation, this.ExternalEntryOperationIndexAsString);
                bitness = bitness + "." + entryCode;

                return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalApplicationInfo(
                    this.ExternalApplicationId,
                    this.ExternalApplicationName,
                    this.ExternalApplicationAlternateName,
                    this.ExternalApplicationVersion,
                    bitness);
            }
        }
    }
}
