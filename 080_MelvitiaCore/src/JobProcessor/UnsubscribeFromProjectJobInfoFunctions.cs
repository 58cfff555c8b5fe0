using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// An implementation of unsubscribe job info that allows providing all functions in the constructor.
    /// </summary>
    internal sealed class UnsubscribeFromProjectJobInfoFunctions : IUnsubscribeFromProjectJobInfo
    {
        /// <summary>
        /// A function that defines the on completion behavior.
        /// </summary>
        private readonly Func<ISubscription, CancellationToken, Task<bool>> _onCompletionAsync;

        /// <summary>
        /// Instantiate a new instance of <see cref="UnsubscribeFromProjectJobInfoFunctions"/>.
        /// </summary>
        /// <param name="onCompletionAsync">A function that defines the on completion behavior.</param>
        public UnsubscribeFromProjectJobInfoFunctions(Func<ISubscription, CancellationToken, Task<bool>> onCompletionAsync)
        {
            onCompletionAsync.IsNotNull(nameof(onCompletionAsync));

            _onCompletionAsync = onCompletionAsync;
        }

        /// <inheritdoc />
        public Task<bool> OnCompletionAsync(ISubscription subscription, CancellationToken ct)
        {
            return _onCompletionAsync(subscription, ct);
        }
    }
}
