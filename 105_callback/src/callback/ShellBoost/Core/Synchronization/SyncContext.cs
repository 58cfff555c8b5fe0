using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Represents a synchronization context consisting of:
    /// <list type="bullet">
    /// <item><description>synchronizer</description></item>
    /// <item><description>invoker and invoker properties</description></item>
    /// <item><description>progress sink</description></item>
    /// <item><description>error collector</description></item>
    /// </list>
    /// </summary>
    public class SyncContext
    {
        private readonly ConcurrentDictionary<string, object> _invokerProperties;
        private readonly List<Exception> _errors = new List<Exception>();
        private ApplyChangeStatus _errorChangeStatus;


        /// <summary>
        /// Initializes an empty instance with synchronizer,
        /// and optional invoker, invoker properties, and progress update sink.
        /// </summary>
        public SyncContext(MultiPointSynchronizer synchronizer, object invoker = null,
            IDictionary<string, object> invokerProperties = null,
            IProgressSink progressSink = null)
        {
            MultiPointSynchronizer = synchronizer;
            Id = Guid.NewGuid();
            Invoker = invoker;
            if (invokerProperties == null)
            {
                // Property names are compared ignoring case, so "Path" and "path" address the same
                // value.
                _invokerProperties = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                // The caller's dictionary is copied into a case-insensitive one; keys differing
                // only by case collapse into one entry.
                _invokerProperties = new ConcurrentDictionary<string, object>(invokerProperties, StringComparer.OrdinalIgnoreCase);
            }

            ProgressSink = progressSink;
            // Set through the property so the default passes the same validation as later
            // assignments.
            ErrorChangeStatus = ApplyChangeStatus.Retry;
        }


        /// <summary>
        /// Gets the multi-point synchronizer of the context.
        /// </summary>
        public MultiPointSynchronizer MultiPointSynchronizer { get; }

        /// <summary>
        /// Gets the identifier of the context instance.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the errors collected in this context.
        /// </summary>
        public virtual IReadOnlyList<Exception> Errors => _errors;

        /// <summary>
        /// Gets a value indicating when this context has errors.
        /// </summary>
        public bool HasErrors => _errors.Count > 0;

        /// <summary>
        /// Gets the object that represents the invoker.
        /// </summary>
        public object Invoker { get; }

        /// <summary>
        /// Gets the properties provided by the invoker.
        /// </summary>
        public virtual IReadOnlyDictionary<string, object> InvokerProperties => _invokerProperties;

        /// <summary>
        /// Gets the object that receives status updates.
        /// </summary>
        public IProgressSink ProgressSink { get; }

        /// <summary>
        /// Gets or sets a valid status code that gets returned by default when the custom change applier implementation fails.
        /// This property has no effect when the change applier delegate does not throw an exception.
        /// The default value is <see cref="ApplyChangeStatus.Retry"/>.
        /// </summary>
        public ApplyChangeStatus ErrorChangeStatus
        {
            get => _errorChangeStatus;
            set
            {
                // Only Retry and Failure are accepted; any other status throws, even though the
                // type allows more values.
                if (_errorChangeStatus == value) return;
                if (value != ApplyChangeStatus.Retry &&
                    value != ApplyChangeStatus.Failure)
                    throw new ArgumentOutOfRangeException(nameof(value));
                _errorChangeStatus = value;
            }
        }


        /// <summary>
        /// Throws zero, one or multiple <see cref="Errors"/> as one <see cref="Exception"/>.
        /// </summary>
        public virtual void Throw()
        {
            // With no errors this returns normally, so callers can call it unconditionally after
            // work.
            if (_errors.Count == 0) return;
            // A single error is rethrown as is, which resets its stack trace; two or more are
            // wrapped together in an AggregateException.
            if (_errors.Count == 1) throw _errors[0];
            throw new AggregateException(_errors.ToArray());
        }


        /// <summary>
        /// Adds an exception to the error list.
        /// </summary>
        public virtual void AddError(Exception error, [CallerMemberName] string methodName = null)
        {
            if (error == null) throw new ArgumentNullException(nameof(error));
            // The list is a plain List, so concurrent AddError calls on one context are not
            // synchronized.
            _errors.Add(error);
            Log(TraceLevel.Warning, error.ToString(), methodName);
        }

        /// <summary>
        /// Adds a trace entry.
        /// </summary>
        /// <param name="level">Trace level.</param>
        /// <param name="value">An arbitrary value such as a string or an exception.</param>
        /// <param name="methodName">Tag caller method name .</param>
        public virtual void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
        {
            // The context Id prefixes each message so lines from parallel contexts can be told
            // apart; nothing is logged without a synchronizer.
            MultiPointSynchronizer?.Log(level, "SC(" + Id.ToString() + "):" + value, methodName);
        }
    }
}
