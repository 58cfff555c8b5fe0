using System;

namespace Autodesk.Extensions.OpenTracing
{
    public static class OpenTracingExtensions
    {
        /// <summary>
        /// Marks the span as failed and records the exception on it. A failure of the tracer itself
        /// is ignored, so the caller's own error handling goes on unchanged.
        /// </summary>
        public static void IgnoreAndTag(this IOpenTracingSpan span, Exception exception)
        {
            if (span == null)
            {
                return;
            }

            try
            {
                span.TagAsError();
                if (exception != null)
                {
                    span.TagWith(new OpenStringTag("error.kind"), exception.GetType().FullName);
                    span.TagWith(new OpenStringTag("message"), exception.Message);
                }
            }
            catch (Exception)
            {
                // Tracing must never change the outcome of the traced work.
            }
        }
    }
}
