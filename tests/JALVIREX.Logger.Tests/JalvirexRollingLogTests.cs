using System;
using System.IO;
using System.Linq;
using JALVIREX.Common.Utils;
using JALVIREX.Logger;
using JALVIREX.Logger.Logging;
using Xunit;

namespace JALVIREX.Logger.Tests
{
    public class JalvirexRollingLogTests
    {
        /// <summary>
        /// A configured rolling log writes the message kinds and event types it is set to, into a
        /// dated file under its folder, and leaves out the others.
        /// </summary>
        [Fact]
        public void ConfiguredLogWritesSelectedMessagesToDatedFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), "rollinglog-" + Guid.NewGuid());
            var cfg = new RollingLogConfiguration(true, folder, "host", "_yyyyMMdd", ".log", null, 7, true,
                EventTypes.Error | EventTypes.Information, LogMessageTypes.Standard | LogMessageTypes.CustomBegin | LogMessageTypes.CustomEnd, "Core");
            try
            {
                Assert.True(JalvirexRollingLog.SetConfguration(JalvirexRollingLogConfiguration.CreateConfguration(cfg, null)));

                JalvirexRollingLog.Instance.LogError("provider failed");
                JalvirexRollingLog.Instance.LogWarning("not written: warnings are off");
                JalvirexRollingLog.Instance.LogMessage("not written: custom messages are off", "Core", "Sub", EventType.Information);
                LogMessageBeginAndEnd.Execute(() => { }, "LoadProviders");
                JalvirexRollingLog.Dispose();

                var file = Path.Combine(folder, "host_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                var lines = File.ReadAllLines(file);
                Assert.Contains(lines, l => l.Contains("Error") && l.Contains("provider failed"));
                Assert.Equal(2, lines.Count(l => l.Contains("LoadProviders")));
                Assert.DoesNotContain(lines, l => l.Contains("not written"));
            }
            finally
            {
                JalvirexRollingLog.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
