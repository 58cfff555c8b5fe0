using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// Base class for a job command.
    /// </summary>
    /// <seealso cref="IJobCommand" />
    public abstract class JobCommand : IJobCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobCommand" /> class.
        /// </summary>
        /// <param name="jobCommandId">The job command identifier.</param>
        /// <param name="parentJob">The parent job.</param>
        /// <param name="executesSilently">
        /// Whether this command is executed silently
        /// i.e. does not have a corresponding UI interaction.
        /// </param>
        protected JobCommand(JobCommandId jobCommandId, IJob parentJob, bool executesSilently)
        {
            // Subclasses set Title themselves, since the base class only keeps the id, the parent
            // job and the silent flag.
            Id = jobCommandId;
            ParentJob = parentJob;
            // A silent command runs without any user interaction in the UI before it executes.
            ExecutesSilently = executesSilently;
        }

        /// <summary>
        /// Gets the command identifier.
        /// </summary>
        /// <value>
        /// The command identifier.
        /// </value>
        public JobCommandId Id { get; }

        /// <summary>
        /// Whether this command is executed silently
        /// i.e. does not have a corresponding UI interaction.
        /// </summary>
        /// <value>
        /// A value indicating whether this instance is silent.
        /// </value>
        public bool ExecutesSilently { get; }

        /// <summary>
        /// Gets or sets The parent.
        /// </summary>
        /// <value>
        /// The parent job.
        /// </value>
        protected IJob ParentJob { get; }

        /// <summary>
        /// Gets or sets the display title.
        /// </summary>
        /// <value>
        /// The display UI parameter.
        /// </value>
        public object DisplayUiParameter { get; internal set; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public abstract string Title { get; }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns>
        /// A value indicating whether this instance is visible.
        /// </returns>
        public virtual bool IsVisible() => true;

        /// <summary>
        /// Executes the specified uiResultParameter.
        /// </summary>
        /// <param name="uiResultParameter">The uiResultParameter.</param>
        /// <returns>
        /// The task containing the updated uiResultParameter object after execution.
        /// The value is null if the execution had input other dependency parameter.
        /// </returns>
        public abstract Task<object> ExecuteAsync(object uiResultParameter);
    }
}
