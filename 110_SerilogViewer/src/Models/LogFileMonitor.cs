using SerilogViewer.Currency;

using SerilogViewer.WpfUtils;

using System;

using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.IO;

using System.Threading;

using System.Threading.Tasks;



namespace SerilogViewer.Models
{
	// Represents a single text log file and the log that is being shown (converted from JSON).
	public class LogFileMonitor
	{
		/// <summary>
		/// Begin entries by PerformanceGroupId, ignoring case, so a later end entry can be merged
		/// into or numbered after its begin.
		/// </summary>
		readonly Dictionary<string, LogItem> _performanceLogItems = new(StringComparer.OrdinalIgnoreCase);
		bool _showPerformanceLogBeginAndEnd;
		int _performanceGroupNumber = 0;
		long _position;
		FileInfo? _lastReadFileInfo;
		readonly RangeObservableCollection<LogItem> _items = new();
		/// <summary>
		/// Captured in the constructor, so the monitor must be created on the UI thread; list
		/// updates are posted here.
		/// </summary>
		readonly TaskScheduler _uiContext = TaskScheduler.FromCurrentSynchronizationContext();

		public LogFileMonitor(string logfile)
		{
			this.LogFile = logfile;
			// Starting at zero means the first poll never treats the file as shrunk.
			this.FileSize = 0;
			this.MonitorLogFile();
		}

		public ObservableCollection<LogItem> Items => _items;

		public bool ShowPerformanceLogBeginAndEnd
		{
			get => _showPerformanceLogBeginAndEnd;
			set
			{
				_showPerformanceLogBeginAndEnd = value;
				// Switching pairing mode drops all rows and rereads from offset 0, so existing
				// rows are rebuilt under the new mode.
				this.ClearContentsAndFileIndexes();
			}
		}

		/// <summary>
		/// Only the rows are emptied; the read offset stays, so only entries written afterwards
		/// appear.
		/// </summary>
		public void Clear() => this.ClearLogFile();

		/// <summary>
		/// Gets the log file that is being monitored currently.
		/// </summary>
		public string LogFile { get; private set; }

		/// <summary>
		/// Gets the file size.
		/// </summary>
		public long FileSize { get; private set; }

		// Open the log file and show it using ListView. Keep monitoring it for changes and show additional entries when changes happen.
		void MonitorLogFile()
		{
			// Polls once a second on a pool thread for the life of the process; nothing stops the
			// loop.
			Task.Run(() =>
			{
				this.FileSize = 0;

				while (true)
				{
					Thread.Sleep(1000);

					try
					{
						// Reset the log file.
						if (string.IsNullOrEmpty(this.LogFile) || !File.Exists(this.LogFile))
						{
							this.ClearContentsAndFileIndexes();
							continue;
						}

						long currentFileSize = new FileInfo(this.LogFile).Length;
						// A smaller file was truncated or replaced: rows are dropped and the file is
						// read from the start in this same pass.
						if (currentFileSize < this.FileSize)
						{
							this.ClearContentsAndFileIndexes();
							// Continue reading the file.
						}

						this.FileSize = currentFileSize;

						var fileInfoNew = new FileInfo(this.LogFile);
						fileInfoNew.Refresh();
						if (_lastReadFileInfo != null)
						{
							// A clear from another thread may reset the last read file meanwhile.
							// If the file was recreated, drop all items.
							if (fileInfoNew.CreationTime > _lastReadFileInfo?.CreationTime)
							{
								this.ClearContentsAndFileIndexes();
								continue;
							}

							// If there was no change, do not attempt to read.
							if (fileInfoNew?.LastWriteTime <= _lastReadFileInfo?.LastWriteTime)
							{
								continue;
							}
						}

						// Read the file. The lock keeps a clear from another thread out of this pass.
						lock(_performanceLogItems)
						using(FileStream fileStream = File.Open(this.LogFile, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
						{
							// Jump to the offset where we need to start reading.
							if(_position > 0)
								fileStream.Seek(_position, SeekOrigin.Current);

							// Only whole lines are read; a line the logger is still writing is left for the next poll.
							var rest = new MemoryStream();
							fileStream.CopyTo(rest);
							byte[] bytes = rest.ToArray();
							int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
							using(StreamReader streamReader = new StreamReader(new MemoryStream(bytes, 0, end)))
							{
								var newItems = new List<LogItem>();
								// Parse each line, using Newtonsoft.Json deserializer.
								while(!streamReader.EndOfStream)
								{
									string? jsonString = streamReader.ReadLine();
									try
									{
										var logItem = Newtonsoft.Json.JsonConvert.DeserializeObject<LogItem>(jsonString);

										// An entry written without properties gets an empty set, since the steps below
										// and the window's filter read them.
										logItem.Properties ??= new Dictionary<string, string>();

										// Substitute the Message tokens with values.
										logItem.ExpandProperties();

										// If the log is Performance log, track the beginning and ending of log.
										if(logItem.Properties.TryGetValue("PerformanceGroupId", out string? performanceGroupId))
										{
											// A grouped entry without Duration is a begin; one with
											// Duration is the matching end.
											if(!logItem.Properties.TryGetValue("Duration", out string? duration))
											{
												// Begin of performance log.
												_performanceLogItems[performanceGroupId] = logItem;
												if(_showPerformanceLogBeginAndEnd)
												{
													// If we need to debug this, every performance log item is seen both Begin and End. Let us assign a sequence of GroupNumber and print that.
													// This will help us easily sort and find the log entries.
													logItem.PerformanceGroupNumber = ++_performanceGroupNumber;
													logItem.Message += $" (Begin - {logItem.PerformanceGroupNumber})";
												}
											}
											else
											{
												// End of performance log.
												if(_performanceLogItems.TryGetValue(performanceGroupId, out LogItem? itemTop) && itemTop != null)
												{
													if(_showPerformanceLogBeginAndEnd)
													{
														logItem.Message += $" (End - {itemTop.PerformanceGroupNumber})";
													}
													else
													{
														// The end is folded into the begin row: it takes the
														// duration and the end's properties, and the end
														// line is not listed.
														itemTop.Duration = duration;
														itemTop.Properties = logItem.Properties;
														continue;
													}

												}
											}
										}

										// Finally, add the item to the list.
										newItems.Add(logItem);
									}
									catch(Exception exp)
									{
										// Add an error record to display in the list. This will help us see the parsing errors and debug them.
										newItems.Add(new LogItem
										{
											Exception = exp.ToString(),
											Message = @"Error parsing log file entry",
											Level = "Error",
											MessageTemplate = @"Error parsing log file entry",
											Properties = new Dictionary<string, string> { ["JsonString"] = jsonString },
											Timestamp = DateTime.Now,
										});
										// Keep going to show other valid entries in the file. 
									}
								}

								// Add all messages using a batch operation on the UI Thread.
								Task.Factory.StartNew(() =>
								{
									_items.AddRange(newItems);
								},
								CancellationToken.None,
								TaskCreationOptions.None,
								_uiContext);

								// The next poll resumes after the last whole line.
								_position += end;
								_lastReadFileInfo = fileInfoNew;
							}
						}
					}
					catch(IOException)
					{
						// The file was deleted or held by another process after the checks above, for example
						// while the log rolls over; the next poll looks at it again.
					}
				}
			});
		}

		/// <summary>
		/// Switch to the other log file.
		/// </summary>
		public void SetLogFile(string logFileName)
		{
			// Clearing first keeps rows of the old file out of the new one, which is read from
			// offset 0. Both happen under the reading pass's lock, so no pass reads the old file
			// between them and leaves its end position for the new one.
			lock(_performanceLogItems)
			{
				ClearContentsAndFileIndexes();
				this.LogFile = logFileName;
			}
		}

		private void ClearContentsAndFileIndexes()
		{
			lock(_performanceLogItems)
			{
				ClearLogFile();
				_lastReadFileInfo = null;
				_position = 0;
			}
		}

		private void ClearLogFile()
		{
			// The pairing state is cleared at once, before the next read, by whichever thread asks.
			lock(_performanceLogItems)
			{
				_performanceLogItems.Clear();
				_performanceGroupNumber = 0;
			}

			// Runs on the UI thread because the bound collection must change there.
			Task.Factory.StartNew(() =>
			{
				_items.ClearAndNotify();
			},
			CancellationToken.None,
			TaskCreationOptions.None,
			_uiContext);
		}
	}
}
