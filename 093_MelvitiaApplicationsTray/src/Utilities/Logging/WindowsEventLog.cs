/*
 * Writes messages to a custom Windows event log and reads System log events for diagnostics. The
 * constructor registers the event source only when running elevated; later writes check that the
 * source exists and skip quietly otherwise. Errors go both to the event log and to the analytics
 * utility, while warnings and information go only to the event log. Writes run on the thread pool
 * without callers waiting, and failures are reported to the static server logger rather than
 * thrown. Two query helpers read System events newest first: one caches the last boot time, the
 * other collects service-control events mentioning "File System Monitor".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Common.Windows.Security;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Server.Core;
using JetBrains.Annotations;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class WindowsEventLog : IOperatingSystemLogger
    {
        /// <summary>
        /// Source and Log form a pair: the constructor binds this source to this log, and
        /// PostMessage writes to Log under Source.
        /// </summary>
        internal const string Source = "CDXTray";
        internal const string Log = "ADSKCDX";

        internal static string LogName 
        { 
            get { return Log; }
        }

        public WindowsEventLog()
        {
            // Creating a source needs administrator rights, so non-elevated runs skip it; until
            // some elevated run has created it, PostMessage finds no source and writes nothing.
            if (Uac.IsRunningAsAdmin() && !EventLog.SourceExists(Source))
            {
                EventLog.CreateEventSource(Source, Log);
            }
        }

        /// <summary>
        /// Null is ignored. Analytics receives the message and the full ToString text; the event
        /// log receives the ToString text followed by a line break.
        /// </summary>
        public void ErrorException(Exception exceptionToPost)
        {
            if (exceptionToPost == null)
            {
                return;
            }

            string message = exceptionToPost.Message;
            string stackTrace = exceptionToPost.ToString();
            AdpUtils.LogEventLogEntry(message, stackTrace, GenericType.Error);

            string messageToPost = ConvertExceptionToString(exceptionToPost);
            PostMessage(messageToPost, EventLogEntryType.Error);
        }

        private static string ConvertExceptionToString(Exception ex)
        {
            var exceptionMessage = new StringBuilder();
            exceptionMessage.AppendLine(ex.ToString());
            return exceptionMessage.ToString();
        }

        

        /// <summary>
        /// Renders Exception.Data as key=value lines, optionally framed by header and footer lines,
        /// with leading and trailing newline characters trimmed. A null exception or empty Data
        /// yields an empty string. Example: one entry Path with value x and no header gives
        /// "Path=x". Keys are copied to a list first, then each value is read by key.
        /// </summary>
        public static string ExceptionDataToString(Exception ex, bool includeDataHeader)
        {
            var exceptionMessage = new StringBuilder();

            if (ex != null && ex.Data.Count > 0)
            {
                var keys = new List<object>();
                foreach (object key in ex.Data.Keys)
                {
                    keys.Add(key);
                }

                if (includeDataHeader)
                {
                    exceptionMessage.AppendLine("== DATA ========================");
                }

                foreach (object key in keys)
                {
                    exceptionMessage.AppendLine(key + "=" + ex.Data[key]);
                }

                if (includeDataHeader)
                {
                    exceptionMessage.AppendLine("================================");
                }
            }

            return exceptionMessage.ToString().Trim(Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// Event log first, then analytics with no stack trace.
        /// </summary>
        public void ErrorString(string error)
        {
            PostMessage(error, EventLogEntryType.Error);
            AdpUtils.LogEventLogEntry(error, null, GenericType.Error);
        }

        /// <summary>
        /// Warnings and information are not sent to analytics.
        /// </summary>
        public void Warning(string warningMessage)
        {
            PostMessage(warningMessage, EventLogEntryType.Warning);
        }

        public void Information(string informationMessage)
        {
            PostMessage(informationMessage, EventLogEntryType.Information);
        }

        private DateTime? _lastMachineBootup;
        private bool _lastMachineBootupAquired;

        /// <summary>
        /// The query runs once per instance; the flag is set before it runs, so if the query
        /// throws, later calls return null without retrying.
        /// </summary>
        internal DateTime? LastMachineBootup()
        {
            if (!_lastMachineBootupAquired)
            {
                _lastMachineBootupAquired = true;
                //See https://social.msdn.microsoft.com/Forums/vstudio/en-US/f1d4963e-0f92-41ae-b5dc-fcfc84b3f450/accurate-date-and-time-of-restart-using-net?forum=csharpgeneral
                //Example: FSM restarting the machine
                string query = "<QueryList>" +
                               "  <Query Id=\"0\" Path=\"System\">" +
                               "    <Select Path=\"System\">" +
                               "        *[System[(EventID=6005)]]" + //The Event log service was started.
                               "    </Select>" +
                               "  </Query>" +
                               "</QueryList>";

                var log = new EventLogQuery("Application", PathType.LogName, query);

                //We only care about the most recent boot.
                log.ReverseDirection = true;

                using (var reader = new EventLogReader(log))
                {
                    // With reverse direction the first record read is the newest matching event;
                    // if there is none, the result stays null.
                    using (EventRecord eventdetail = reader.ReadEvent())
                    {
                        if (eventdetail != null)
                        {
                            _lastMachineBootup = eventdetail.TimeCreated;
                        }
                    }
                }
            }

            return _lastMachineBootup;
        }

        internal class EventLogEntry
        {
            public EventLogEntry(int eventId, DateTime? created, string message)
            {
                EventId = eventId;
                Created = created;
                Message = message;
            }

            public int EventId { get; private set; }
            public DateTime? Created { get; private set; }
            public string Message { get; private set; }
        }

        /// <summary>
        /// Scans System events with ids 7000 to 7999 newest first and keeps one entry per event id,
        /// the newest that passes the filter; "&amp;gt;" and "&amp;lt;" are the XML escapes for
        /// &gt; and &lt;.
        /// </summary>
        internal static List<EventLogEntry> LastFsmSystemEvents()
        {
            var updateEntries = new List<EventLogEntry>();

            string query = "<QueryList>" +
                           "  <Query Id=\"0\" Path=\"System\">" +
                           "    <Select Path=\"System\">" +
                           "        *[System[(EventID &gt;= 7000 and EventID &lt;= 7999)]]" +
                           "    </Select>" +
                           "  </Query>" +
                           "</QueryList>";

            //We are looking for events like:
            //  Event ID     :  7047
            //  Event Source :  Service Control Manager
            //  Event Text   :  A service was installed on the system.
            //      Service Name:  File System Monitor
            //      ..

            EventLogQuery log = new EventLogQuery("Application", PathType.LogName, query);

            //We only care about the most recent boot.
            log.ReverseDirection = true;

            using (EventLogReader logReader = new EventLogReader(log))
            {
                Dictionary<int, EventRecord> categoryDict = new Dictionary<int, EventRecord>();
                for (EventRecord eventdetail = logReader.ReadEvent(); eventdetail != null; eventdetail = logReader.ReadEvent())
                {
                    using (eventdetail)
                    {
                        if (categoryDict.ContainsKey(eventdetail.Id))
                        {
                            //This type of event was likely recorded multiple times, we only want to keep the latest instance.
                            continue;
                        }

                        // An event whose description fails to format, is blank, or lacks either
                        // spelling of the monitor name is skipped without entering the dictionary,
                        // so an older event with the same id can still be picked.
                        string eventMessage = null;
                        try
                        {
                            //Even event event viewer fails to present this detail.
                            eventMessage = eventdetail.FormatDescription();

                            //Filter out messages we do not care about.
                            if (String.IsNullOrWhiteSpace(eventMessage))
                            {
                                continue;
                            }

                            //Are we mentioning anything connected to FSM?
                            if (!eventMessage.Contains("File System Monitor") && !eventMessage.Contains("FileSystemMonitor"))
                            {
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        // The dictionary serves only as a set of seen ids; each record is disposed
                        // at the end of its using block, so only the values copied into
                        // EventLogEntry are kept.
                        categoryDict.Add(eventdetail.Id, eventdetail);

                        updateEntries.Add(new EventLogEntry(eventdetail.Id, eventdetail.TimeCreated, eventMessage));
                    }
                }
            }

            return updateEntries;
        }

        /// <summary>
        /// Callers return at once, so entries from back-to-back calls may be written in any order;
        /// exceptions inside the task are caught and logged rather than escaping the async void
        /// method.
        /// </summary>
        private async void PostMessage(string message, EventLogEntryType entryType)
        {
            await Task.Run(() =>
                {
                    try
                    {
                        // Checked on every write, so a source registered after construction is
                        // picked up.
                        if (!EventLog.SourceExists(Source))
                        {
                            return;
                        }

                        // Create an EventLog instance and assign its source.
                        using (var eventLog = new EventLog(Log))
                        {
                            eventLog.Source = Source;

                            // Passed through the shared trimming helper before writing; because
                            // message is reassigned, a failure in WriteEntry logs the trimmed
                            // text.
                            message = Common.Utilities.Diagnostics.EventLogUtil.TrimMessageForEventLogWriteEntry(message);
                            eventLog.WriteEntry(message, entryType);
                        }
                    }
                    catch (Exception ex)
                    {
                        Server.Core.Utils.Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Event, new[]
                            {
                                KeyValuePairUtils.CreateStringPair("Message", message),
                                KeyValuePairUtils.CreateStringPair("ExceptionText", ex.Message),
                            },
                            "Unable to write an error to the windows event log");
                    }
                })
                .ConfigureAwait(false);
        }
    }
}
