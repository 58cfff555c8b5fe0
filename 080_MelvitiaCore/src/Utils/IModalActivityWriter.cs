using System;
using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Utils
{
	/// <summary>Starts a modal activity; disposing the returned handle ends it.</summary>
	public interface IModalActivityWriter
	{
		Task<IDisposable> StartModalActivityBlockingAsync(ModalActivityIds activityId, ISubscription projectScope = null, bool checkProjectScope = false);
	}
}
