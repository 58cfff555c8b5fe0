using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Common.Logging;

using Newtonsoft.Json;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
	public sealed class PerformanceLogCollector : IPerformanceLogCollector
	{
		internal class PerformanceItem
		{
			public string Message { get; set; }
			public string Duration { get; set; }
			public IEnumerable<KeyValuePair<string, string>>? CustomProperties { get; set; }
		}

		private static readonly object _lock = new();
		/// <summary>
		/// Shared by every collector, keyed by execution id and ignoring case, so a child collector
		/// can add items to the list its parent opened.
		/// </summary>
		private static readonly Dictionary<string, List<PerformanceItem>> _collectedItems = new(StringComparer.OrdinalIgnoreCase);

		private readonly ILogger _logger;
		private readonly LogType _logType;
		private readonly bool _isPerformanceCollector;
		private readonly string _executionId;
		private readonly IEnumerable<string>? _tags;

		public PerformanceLogCollector(ILogger logger, string executionId, LogType logType, IEnumerable<string>? tags,
			IEnumerable<KeyValuePair<string, string>>? customProperties, string? messageTemplate,
			params object[] propertyValues)
		{
			// We don't need to write any lines with this logger, only to keep track of (and log once, as a string)
			// anything we come across between CreateScopeLogCollector and AggregatePerformanceData.
			// Still, we want a context logger, so we can identify these in the logs.
			_logger = logger.CreateContextLogger(new[] { (nameof(PerformanceLogCollector)) });

			_logType = logType;
			_executionId = executionId;
			_tags = tags;

			// Only a collector tagged "PerformanceReport" with a non-empty execution id opens a
			// list. A second report for the same id replaces the earlier list and drops its items.
			if (tags != null && !string.IsNullOrEmpty(executionId) && tags.Contains("PerformanceReport"))
			{
				lock (_lock)
				{
					_collectedItems[executionId] = new List<PerformanceItem>();
				}

				_isPerformanceCollector = true;
			}
		}

		void IPerformanceLogCollector.LogFinalResult(IEnumerable<KeyValuePair<string, string>>? customProperties, string messageTemplate, object[] propertyValues)
		{
			// If we have a Performance Data child, then we're accepting anything we got in LogFinalResult()
			if (!string.IsNullOrEmpty(_executionId) && _tags != null && _tags.Contains("PerformanceData"))
			{
				// A missing Duration gives an empty string, not null. For a missing key,
				// FirstOrDefault returns a default pair whose Value is null.
				string duration = customProperties?.FirstOrDefault(p => p.Key.Equals("Duration", StringComparison.OrdinalIgnoreCase)).Value ?? string.Empty;

				lock (_lock)
				{
					// Items come in only while a report collector for this id has an open list.
					// Data logged before it opens or after it has closed is not collected.
					if (_collectedItems.TryGetValue(_executionId, out var collectedPerformanceItems))
					{
						collectedPerformanceItems.Add(new PerformanceItem
						{
							Message = messageTemplate,
							Duration = duration,
							CustomProperties = customProperties?.Where(p =>
									!p.Key.Equals("PerformanceGroupId", StringComparison.OrdinalIgnoreCase) &&
									!p.Key.Equals("Duration", StringComparison.OrdinalIgnoreCase))
						});
					}
				}
			}

			List<KeyValuePair<string, string>> setProperties = new List<KeyValuePair<string, string>>();
			if (customProperties != null)
			{
				setProperties.AddRange(customProperties);
			}

			// The list is taken out and removed under the lock and serialized after it. Once
			// removed, no other collector can add to it.
			if (_isPerformanceCollector && _executionId != null)
			{
				List<PerformanceItem>? collectedItems;
				lock (_lock)
				{
					_collectedItems.TryGetValue(_executionId, out collectedItems);

					// In .NET Framework, they implemented stack based scopes. In .NET 8, they implemented sequential scopes.
					// To simulate sequential scopes, we will clear the collected items for this execution ID. If a child scope
					// is opened before this one is closed, it will not be captured in this collection. Even if that was expected
					// to work, most places that use IPerformeLoggerFactory do not save the IDisposable object returned by
					// CreateScopeLogCollector, so we can't rely on that anyway.
					// Most places use `using var`, so this will execute at the correct place for everything except Locations,
					// where the CreateScopeLogCollector and LogFinalResult are in different methods. This is why we have no childs
					// `using` there now.
					_collectedItems.Remove(_executionId);
				}

				// Null when no list was open for this id. In that case the event is logged without
				// a PerformanceReport property.
				if (collectedItems != null)
				{
					string performanceReportAsJson = JsonConvert.SerializeObject(collectedItems, Formatting.Indented);
					setProperties.Add(new KeyValuePair<string, string>("PerformanceReport", performanceReportAsJson));
				}
			}

			// We know nothing more than what is template is at this point, so just emit raw as entered.
			_logger.Log(_logType, _tags, setProperties, messageTemplate, propertyValues);
		}
	}
}
