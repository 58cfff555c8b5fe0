using System.Threading;

namespace Melvitia.Server.Core.Drive.Interfaces
{
    /// <summary>
    /// Encapsulates the notion of progress and cancellation.
    /// </summary>
    internal interface IDriveProgress
    {
        /// <summary>
        /// Sets the steps of the task to perform.
        /// </summary>
        /// <param name="numSteps">Number of steps</param>
        void SetSteps(long numSteps);

        /// <summary>
        /// Increments the step counter.
        /// </summary>
        /// <param name="steps">Number of steps to increment. Defaults to 1.</param>
        void IncrementStep(long steps = 1);

        /// <summary>
        /// Gets the Cancellation token associated with this operation.
        /// </summary>
        CancellationToken Cancellation { get; }
    }
}
