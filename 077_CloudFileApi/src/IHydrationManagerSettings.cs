/*
 * Exposes one setting, the hydration manager's worker count, as an int.
 */
namespace CloudFileApi
{
	internal interface IHydrationManagerSettings
	{
		int GetHydrationManagerWorkerCount();
	}
}
