// Stand-in for the EaseFilter filter driver SDK's FilterAPI (FilterControl library), with the members the file
// system monitor (113) calls. There is no kernel driver here: the file I/O a driver would see comes from watching
// the rules' folders (FilterAPI.Watchers.cs) or is handed in through DeliverMessage, and the stand-in passes it on
// as the driver would: only while installed and started, only for paths under the file filter rules, never for
// excluded process ids.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EaseFilter.FilterControl
{
    public static partial class FilterAPI
    {
        private static readonly object Lock = new object();
        private static readonly List<Regex> Rules = new List<Regex>();
        private static readonly HashSet<uint> IncludedProcessIds = new HashSet<uint>();
        private static readonly HashSet<uint> ExcludedProcessIds = new HashSet<uint>();
        private static bool _installed;
        private static Action<MessageSendData> _callback;

        public static bool InstallDriver()
        {
            lock (Lock)
            {
                _installed = true;
                return true;
            }
        }

        public static bool UnInstallDriver()
        {
            lock (Lock)
            {
                _installed = false;
                _callback = null;
                return true;
            }
        }

        /// <summary>Starts filtering: each I/O under a rule goes to the callback. Fails when the driver isn't installed.</summary>
        public static bool StartFilter(Action<MessageSendData> callback)
        {
            lock (Lock)
            {
                if (!_installed || callback == null)
                {
                    return false;
                }

                _callback = callback;
                return true;
            }
        }

        public static void StopFilter()
        {
            lock (Lock)
            {
                _callback = null;
            }
        }

        /// <summary>Drops every file filter rule.</summary>
        public static bool ResetConfigData()
        {
            lock (Lock)
            {
                Rules.Clear();
                StopWatching();
                return true;
            }
        }

        /// <summary>Watches the files matching the mask ('*' and '?' wildcards, case ignored).</summary>
        public static bool AddFileFilterRule(string filterMask)
        {
            if (string.IsNullOrEmpty(filterMask))
            {
                return false;
            }

            var pattern = "^" + Regex.Escape(filterMask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            lock (Lock)
            {
                Rules.Add(new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline));
                Watch(filterMask);
                return true;
            }
        }

        public static bool AddIncludedProcessId(uint processId)
        {
            lock (Lock)
            {
                IncludedProcessIds.Add(processId);
                return true;
            }
        }

        public static bool AddExcludedProcessId(uint processId)
        {
            lock (Lock)
            {
                ExcludedProcessIds.Add(processId);
                return true;
            }
        }

        public static bool RemoveIncludeProcessId(uint processId)
        {
            lock (Lock)
            {
                return IncludedProcessIds.Remove(processId);
            }
        }

        public static bool RemoveExcludeProcessId(uint processId)
        {
            lock (Lock)
            {
                return ExcludedProcessIds.Remove(processId);
            }
        }

        /// <summary>
        /// The stand-in's input in place of the kernel: one file I/O as the driver sees it. Returns whether the
        /// filter passed it on.
        /// </summary>
        public static bool DeliverMessage(MessageSendData message)
        {
            Action<MessageSendData> callback;
            lock (Lock)
            {
                callback = _callback;
                if (callback == null || ExcludedProcessIds.Contains(message.ProcessId) ||
                    message.FileName == null || !Rules.Any(r => r.IsMatch(message.FileName)))
                {
                    return false;
                }
            }

            callback(message);
            return true;
        }
    }
}
