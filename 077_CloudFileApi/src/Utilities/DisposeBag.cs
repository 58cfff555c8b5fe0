using System;
using System.Collections.Generic;
using System.Linq;

namespace CloudFileApi.Utilities
{
    /// <summary>
    /// A simple utility to make it easier to 
    /// run a collection of disposable actions in one step.
    /// </summary>
    internal sealed class DisposeBag : IDisposable
    {
        private List<Action> DisposeActions { get; } = new List<Action>();

        /// <summary>
        /// Adds a dispose action.
        /// </summary>
        public void Add(Action action)
        {
            // Actions run in the order they were added; duplicates run twice.
            DisposeActions.Add(action);
        }

        /// <summary>
        /// Every action runs even if earlier ones throw; all failures are thrown together
        /// afterwards. The list is not cleared, so a second Dispose runs every action again.
        /// </summary>
        public void Dispose()
        {
            var exceptions = new List<Exception>();
            foreach (Action action in DisposeActions)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
            if (exceptions.Any())
            {
                throw new AggregateException(exceptions);
            }
        }
    }
}
