using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Autodesk.Common.Logging;

/// <summary>
/// Times the span from its creation to its disposal and then writes one entry through its logger,
/// with the elapsed milliseconds as the custom property "ElapsedMilliseconds". Disposing twice
/// writes once.
/// </summary>
public sealed class PerformanceLog : IPerformanceLog
{
    public const string ElapsedMillisecondsProperty = "ElapsedMilliseconds";

    private readonly ILogger _logger;
    private readonly LogType _logType;
    private readonly IEnumerable<string> _tags;
    private readonly List<KeyValuePair<string, string>> _customProperties = new List<KeyValuePair<string, string>>();
    private readonly string _messageTemplate;
    private readonly object[] _propertyValues;
    private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
    private bool _disposed;

    public PerformanceLog(ILogger logger, LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _logType = logType;
        _tags = tags;
        if (customProperties != null)
            _customProperties.AddRange(customProperties);
        _messageTemplate = messageTemplate;
        _propertyValues = propertyValues;
    }

    public void AddCustomProperties(IEnumerable<KeyValuePair<string, string>> customProperties)
    {
        if (customProperties == null)
            return;
        lock (_customProperties)
            _customProperties.AddRange(customProperties);
    }

    public void Dispose()
    {
        List<KeyValuePair<string, string>> properties;
        lock (_customProperties)
        {
            if (_disposed)
                return;
            _disposed = true;
            _stopwatch.Stop();
            properties = new List<KeyValuePair<string, string>>(_customProperties)
            {
                new KeyValuePair<string, string>(ElapsedMillisecondsProperty, _stopwatch.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture)),
            };
        }
        _logger.Log(_logType, _tags, properties, _messageTemplate, _propertyValues);
    }
}
