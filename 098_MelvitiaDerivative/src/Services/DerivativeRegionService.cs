/*
 * Finds the region that the derivatives service reports for a URN through GetEndpoints and caches
 * it per URN for the life of the instance. When no region is reported, the default region is used
 * and cached instead.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using Melvitia.Derivative.Constants;

namespace Melvitia.Derivative.Services
{
	public sealed class DerivativeRegionService : IDerivativeRegionService
	{
		private readonly IDerivativesClient _client;

		private readonly ConcurrentDictionary<string, string> _regionCache;

		public DerivativeRegionService(IDerivativesClient client)
		{
			_client = client ?? throw new ArgumentNullException("client");
			_regionCache = new ConcurrentDictionary<string, string>(StringComparer.Ordinal);
		}

		public async Task<string> GetAvailableRegionAsync(string urn, CancellationToken cancellationToken)
		{
			// Keys are compared ordinally, so URNs that differ only in case are looked up and
			// cached separately; a null URN throws from the dictionary.
			if (_regionCache.TryGetValue(urn, out var value))
			{
				return value;
			}
			GetEndpointsRequest request = new GetEndpointsRequest
			{
				Urn = urn
			};
			string reportedRegion = (await _client.GetEndpoints(request, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false))?.Body?.Apigee?.Headers?.Region;
			// A missing or empty region header falls back to the default; a reported value has its
			// surrounding whitespace trimmed.
			string region = ((!string.IsNullOrEmpty(reportedRegion)) ? reportedRegion.Trim() : DerivativeConstants.DefaultRegion);
			// If two callers resolve the same URN at once, both call GetEndpoints and the first
			// value stored is the one kept.
			_regionCache.TryAdd(urn, region);
			return region;
		}
	}
}
