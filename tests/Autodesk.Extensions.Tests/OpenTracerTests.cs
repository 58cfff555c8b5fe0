using System;
using System.Collections.Generic;
using Autodesk.Extensions.OpenTracing;
using Xunit;

namespace Autodesk.Extensions.Tests
{
    public class OpenTracerTests
    {
        [Fact]
        public void NestedSpans_ShareTheTrace_AndFinishInnerFirst()
        {
            var tracer = new OpenTracer();
            string outerId;
            using (IOpenTracingScope outer = tracer.InternalTracer.CreateActiveInternalSpan("outer"))
            {
                outerId = outer.SpanId;
                using (tracer.InternalTracer.CreateActiveInternalSpan("inner"))
                {
                }

                Assert.Same(outer, tracer.GetActiveSpan());
            }

            IReadOnlyList<OpenTracingSpan> spans = tracer.FinishedSpans;
            Assert.Equal(new[] { "inner", "outer" }, new[] { spans[0].OperationName, spans[1].OperationName });
            Assert.Equal(outerId, spans[0].ParentSpanId);
            Assert.Equal(spans[1].TraceId, spans[0].TraceId);
            Assert.Null(tracer.GetActiveSpan());
        }

        [Fact]
        public void ClientCarrier_LetsTheServerContinueTheTrace()
        {
            var tracer = new OpenTracer();
            var carrier = new Dictionary<string, string>();
            using (IOpenTracingScope client = tracer.ClientTracer.CreateActiveClientSpan("call", carrier))
            {
                using (IOpenTracingScope server = new OpenTracer().ServerTracer.CreateActiveServerSpan("serve", carrier))
                {
                    Assert.Equal(client.TraceId, server.TraceId);
                }
            }
        }

        [Fact]
        public void IgnoreAndTag_MarksTheSpanAsFailed()
        {
            var tracer = new OpenTracer();
            using (IOpenTracingScope scope = tracer.InternalTracer.CreateActiveInternalSpan("work"))
            {
                scope.TagWith(new OpenIntTag("count"), 3);
                scope.IgnoreAndTag(new InvalidOperationException("boom"));
            }

            OpenTracingSpan span = tracer.FinishedSpans[0];
            Assert.True(span.IsError);
            Assert.Equal("boom", span.Tags["message"]);
            Assert.Equal(3, span.Tags["count"]);
        }

        [Fact]
        public void Flush_HandsFinishedSpansToTheSink()
        {
            IReadOnlyList<OpenTracingSpan> flushed = null;
            var tracer = new OpenTracer(spans => flushed = spans);
            tracer.InternalTracer.CreateActiveInternalSpan("work").Dispose();

            tracer.Flush();

            Assert.Single(flushed);
            Assert.Empty(tracer.FinishedSpans);
        }
    }
}
