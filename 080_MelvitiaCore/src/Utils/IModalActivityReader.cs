using System;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Utils
{
	/// <summary>Tells which modal activities run and whether a workflow may run beside them.</summary>
	public interface IModalActivityReader
	{
		event EventHandler<ModalActivityEndedEventArgs>? ModalActivityEnded;

		bool CanExecuteWorkflow(WorkflowIds workflowId, ISubscription projectScope = null);

		bool IsActivityRunning(ModalActivityIds activityId, ISubscription projectScope = null);
	}
}
