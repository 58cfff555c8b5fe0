using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Derivatives.Client.Entities;
using Melvitia.Derivative.Constants;

namespace Melvitia.Derivative.Workflows.Handlers
{
	public sealed partial class SvfTranslationHandler
	{
		/// <summary>
		/// Asks the service whether a resource can be fetched now: true when it can, false while it is still
		/// being made (202) or when the service does not answer in time, null when the answer tells nothing.
		/// </summary>
		private async Task<bool?> IsResourceAvailableAsync(string urn, string resourceUrn, IDictionary<string, object> properties, CancellationToken cancellationToken)
		{
			GetDerivativeContentRequest request = new GetDerivativeContentRequest
			{
				AcmSession = new AcmSession
				{
					CheckGroups = true
				},
				Urn = Uri.EscapeDataString(resourceUrn)
			};
			using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
			cts.CancelAfter(DerivativeConstants.ResourceAvailabilityTimeout);
			try
			{
				HttpStatusCode status = await _client.CheckDerivativeContent(request, properties, cts.Token).ConfigureAwait(continueOnCapturedContext: false);
				if (status == HttpStatusCode.Accepted)
				{
					return false;
				}
				return status == HttpStatusCode.OK ? true : null;
			}
			catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
			{
				return false;
			}
			catch (Exception ex) when (!(ex is OperationCanceledException))
			{
				_logger.Log(LogType.Warning, null, null, ex, "SVF availability check failed for resource {0} of {1}", resourceUrn, urn);
				return null;
			}
		}
	}
}
