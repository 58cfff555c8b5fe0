/*
 * Builds a permissions job for a subscription and an apply request, with its dependencies supplied
 * through a delegate.
 */
using System;
using System.Collections.Generic;
using Melvitia.Core.Permissions;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobProcessor
{
	internal interface IPermissionsJobFactory
	{
		IJob CreateJob(
			ISubscriptionInfo subscriptionInfo,
			PermissionApplyRequest applyRequest,
			Func<IEnumerable<IJob>> getDependencies);
	}
}
