using System;
using System.Threading.Tasks;
using Melvitia.Core.ConflictManagement.ConflictResolutions;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// The class concerning a conflict resolution command.
    /// </summary>
    internal class ResolveConflictCommand : JobCommand
    {
        /// <summary>
        /// Initializes a new instance of class <see cref="ResolveConflictCommand"/>.
        /// </summary>
        /// <param name="parentJob">The parent job.</param>
        /// <param name="conflictResolution">The conflict resolution.</param>
        public ResolveConflictCommand(IJob parentJob, ConflictResolution conflictResolution)
            : base(JobCommandId.ResolveConflict, parentJob, executesSilently: false)
        {
            Title = Resources.ResolveConflictJobCommandTitle;
            // The UI receives the resolution through DisplayUiParameter and is expected to send
            // back a resolve action.
            DisplayUiParameter = conflictResolution;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title { get; }

        /// <inheritdoc/>
        public override async Task<object> ExecuteAsync(object uiResultParameter)
        {
            SyncManipulationCompletionStatus syncManipulationCompletionStatus = null;

            // Any other parameter, null included, returns null and resolves nothing.
            if (uiResultParameter is Func<Task<SyncManipulationCompletionStatus>> resolveAction)
            {
                syncManipulationCompletionStatus = await resolveAction();
            }

            return syncManipulationCompletionStatus;
        }
    }
}
