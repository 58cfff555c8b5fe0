/*
 * Event data that wraps a caller-supplied, string-keyed dictionary and rejects null. It also
 * records whether handlers are allowed to cancel through the inherited Cancel flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace callback.ShellBoost.Core
{
    public class DictionaryEventArgs : CancelEventArgs
    {
        public DictionaryEventArgs(IDictionary<string, object> dictionary, bool isCancelable = false)
        {
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));

            Dictionary = dictionary;
            IsCancelable = isCancelable;
        }

        /// <summary>
        /// Fixed at construction. The inherited Cancel property remains settable whatever this
        /// says.
        /// </summary>
        public bool IsCancelable { get; }

        public IDictionary<string, object> Dictionary { get; }
    }
}
