using System;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.DM.Wip.Operations;
using Xunit;

namespace Autodesk.DM.Wip.Tests
{
    [Collection("Logger is process-wide")]
    public class ServiceCallWrapperTests
    {
        private readonly List<(string Operation, TraceEventType Event, IDictionary<string, string> Properties)> _log = new List<(string, TraceEventType, IDictionary<string, string>)>();

        private void Init(ServiceNames? forced) =>
            Logger.Initialize((op, service, ev, props) => _log.Add((op, ev, props)), forced, "test");

        [Fact]
        public void CallIsReportedWithItsOutputAndRequestId()
        {
            Init(null);
            ServiceCallWrapper.Execute(new Logger(), "GetFolder", ServiceNames.WIP, "http://127.0.0.1/x", null, null, "r-1", r => r.OutputPayload = "{}");
            Assert.Equal(new[] { TraceEventType.Start, TraceEventType.Stop }, _log.ConvertAll(l => l.Event).ToArray());
            Assert.Equal("{}", _log[1].Properties["OutputPayload"]);
            Assert.Equal("r-1", _log[1].Properties["RequestId"]);
        }

        [Fact]
        public void ThrowingCallIsReportedAsErrorAndRethrown()
        {
            Init(null);
            Assert.Throws<InvalidOperationException>(() => ServiceCallWrapper.Execute(new Logger(), "Upload", ServiceNames.Data, null, null, null, null, r => throw new InvalidOperationException("boom")));
            Assert.Equal(TraceEventType.Error, _log[1].Event);
            Assert.Contains("boom", _log[1].Properties["Exception"]);
        }

        [Fact]
        public void ForcedServiceFailsWithoutRunningTheCall()
        {
            Init(ServiceNames.AmazonS3);
            bool ran = false;
            try
            {
                Assert.Throws<ForcedServiceFailureException>(() => ServiceCallWrapper.Execute(new Logger(), "DownloadFile", ServiceNames.AmazonS3, null, null, null, null, r => ran = true));
                Assert.False(ran);
                ServiceCallWrapper.Execute(new Logger(), "Upload", ServiceNames.Data, null, null, null, null, r => ran = true);
                Assert.True(ran);
            }
            finally
            {
                Logger.Initialize(null, null, "");
            }
        }
    }
}
