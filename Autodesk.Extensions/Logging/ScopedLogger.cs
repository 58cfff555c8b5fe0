using System;
using Microsoft.Extensions.Logging;

namespace Autodesk.Extensions.Logging
{
    /// <summary>
    /// Passes entries to another logger, each inside a scope with the given state.
    /// </summary>
    internal sealed class ScopedLogger : ILogger
    {
        private readonly ILogger _inner;
        private readonly object _scopeState;

        public ScopedLogger(ILogger inner, object scopeState)
        {
            _inner = inner;
            _scopeState = scopeState;
        }

        public IDisposable BeginScope<TState>(TState state) => _inner.BeginScope(state);

        public bool IsEnabled(LogLevel logLevel) => _inner.IsEnabled(logLevel);

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            using (_inner.BeginScope(_scopeState))
            {
                _inner.Log(logLevel, eventId, state, exception, formatter);
            }
        }
    }
}
