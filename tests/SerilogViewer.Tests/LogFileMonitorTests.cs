using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using SerilogViewer.Models;
using Xunit;

namespace SerilogViewer.Tests
{
	public class LogFileMonitorTests : IDisposable
	{
		readonly string _logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
		readonly SynchronizationContext _previous = SynchronizationContext.Current;
		readonly UiThread _ui = new();

		public LogFileMonitorTests() => SynchronizationContext.SetSynchronizationContext(_ui);

		public void Dispose()
		{
			SynchronizationContext.SetSynchronizationContext(_previous);
			File.Delete(_logFile);
		}

		static string Line(string template, string user) =>
			"{\"Timestamp\":\"2024-05-01T10:00:00+00:00\",\"Level\":\"Information\",\"MessageTemplate\":\"" + template +
			"\",\"Properties\":{\"User\":\"" + user + "\"}}" + Environment.NewLine;

		[Fact]
		public void LinesAppendedAfterStartAreReported()
		{
			File.WriteAllText(_logFile, Line("Hello {User}", "ann"));
			var monitor = new LogFileMonitor(_logFile);
			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 1));

			File.AppendAllText(_logFile, Line("Bye {User}", "bob"));

			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 2));
			Assert.Equal(new[] { "Hello ann", "Bye bob" }, monitor.Items.Select(i => i.Message));
			Assert.Equal("Information", monitor.Items[1].Properties["Level"]);
		}

		[Fact]
		public void MonitoringGoesOnAfterTheFileWasLockedForAWhile()
		{
			File.WriteAllText(_logFile, Line("Hello {User}", "ann"));
			var monitor = new LogFileMonitor(_logFile);
			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 1));
			// Lets the first pass close the file.
			Thread.Sleep(500);

			using(var writer = new StreamWriter(new FileStream(_logFile, FileMode.Append, FileAccess.Write, FileShare.None)))
			{
				writer.Write(Line("Bye {User}", "bob"));
				writer.Flush();
				// The monitor sees the change but cannot open the file while it is held.
				Thread.Sleep(2500);
			}

			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 2));
		}

		[Fact]
		public void TruncatedFileIsReadAgainFromTheStart()
		{
			File.WriteAllText(_logFile, Line("First {User}", "ann") + Line("Second {User}", "bob"));
			var monitor = new LogFileMonitor(_logFile);
			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 2));

			File.WriteAllText(_logFile, Line("New {User}", "cy"));

			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 1 && monitor.Items[0].Message == "New cy"));
		}

		[Fact]
		public void TruncatedFileNumbersItsPerformanceBeginsFromOneWhileTheWindowIsBusy()
		{
			static string Begin(string template) =>
				"{\"Timestamp\":\"2024-05-01T10:00:00+00:00\",\"Level\":\"Information\",\"MessageTemplate\":\"" + template +
				"\",\"Properties\":{\"PerformanceGroupId\":\"" + template + "\"}}" + Environment.NewLine;
			File.WriteAllText(_logFile, Begin("Upload") + Line("Hello {User}", "ann"));
			var monitor = new LogFileMonitor(_logFile) { ShowPerformanceLogBeginAndEnd = true };
			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 2));

			File.WriteAllText(_logFile, Begin("Scan"));
			// The window runs nothing posted to it until the monitor has read the shorter file.
			Thread.Sleep(3000);

			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 1 && monitor.Items[0].Message.StartsWith("Scan")));
			Assert.Equal("Scan (Begin - 1)", monitor.Items[0].Message);
		}

		[Fact]
		public void LineThatIsNotJsonBecomesAnErrorEntry()
		{
			File.WriteAllText(_logFile, "not json" + Environment.NewLine + Line("Hello {User}", "ann"));
			var monitor = new LogFileMonitor(_logFile);

			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 2));
			var error = monitor.Items[0];
			Assert.Equal("Error", error.Level);
			Assert.Equal("Error parsing log file entry", error.Message);
			Assert.Equal("not json", error.Properties["JsonString"]);
			Assert.False(string.IsNullOrEmpty(error.Exception));
			Assert.Equal("Hello ann", monitor.Items[1].Message);
		}

		[Fact]
		public void LineStillBeingWrittenIsListedOnceWhenComplete()
		{
			string line = Line("Hello {User}", "ann");
			File.WriteAllText(_logFile, line.Substring(0, 40));
			var monitor = new LogFileMonitor(_logFile);
			bool errorListed = false;
			monitor.Items.CollectionChanged += (_, _) => errorListed |= monitor.Items.Any(i => i.Level == "Error");
			// Lets a poll see the partial line.
			Thread.Sleep(2500);

			File.AppendAllText(_logFile, line.Substring(40));

			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 1 && monitor.Items[0].Message == "Hello ann"));
			Assert.False(errorListed);
		}

		[Fact]
		public void EntryWithAnExceptionButNoPropertiesIsListed()
		{
			File.WriteAllText(_logFile, "{\"Timestamp\":\"2024-05-01T10:00:00+00:00\",\"Level\":\"Error\",\"MessageTemplate\":\"Upload failed\"," +
				"\"Exception\":\"System.IO.IOException: disk full\"}" + Environment.NewLine);
			var monitor = new LogFileMonitor(_logFile);

			Assert.True(_ui.RunUntil(() => monitor.Items.Count == 1));
			Assert.Equal("Upload failed", monitor.Items[0].Message);
			Assert.Equal("System.IO.IOException: disk full", monitor.Items[0].Properties["Exception"]);
		}

		/// <summary>
		/// Plays the window's UI thread: work posted to it runs, in order, on the test thread while it waits.
		/// </summary>
		sealed class UiThread : SynchronizationContext
		{
			readonly BlockingCollection<Action> _queue = new();

			public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

			public bool RunUntil(Func<bool> condition, int timeoutMs = 15000)
			{
				var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
				while(!condition())
				{
					if(DateTime.UtcNow > deadline)
						return false;
					if(_queue.TryTake(out var work, 100))
						work();
				}
				return true;
			}
		}
	}
}
