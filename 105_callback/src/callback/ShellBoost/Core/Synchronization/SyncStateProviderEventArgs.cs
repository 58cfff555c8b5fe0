/*
 * Event data raised by the sync state provider, carrying the kind of event, an optional return
 * value and a bag of named properties. Handlers can set the inherited Cancel flag.
 */
using callback.ShellBoost.Core.Ipc;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace callback.ShellBoost.Core.Synchronization
{
    public class SyncStateProviderEventArgs : CancelEventArgs
    {
        public SyncStateProviderEventArgs(SyncStateProviderEventType type, object returnValue = null, IDictionary<string, object> properties = null)
        {
            Type = type;
            ReturnValue = returnValue;
            // When no properties are passed, an empty dictionary is created whose keys ignore case
            // under ordinal comparison, so "Name" and "name" are the same key.
            Properties = properties ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        public SyncStateProviderEventType Type { get; }
        public object ReturnValue { get; }
        public IDictionary<string, object> Properties { get; }
    }
}
