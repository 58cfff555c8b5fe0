/*
 * Gives derived classes a helper that wraps one key and value in a single-item array and passes it
 * to the injected interactive object's LogForTest; the constructor rejects a null interactive.
 */
using System.Collections.Generic;

using Autodesk.Extensions;

namespace Melvitia.Server.Core
{
    internal class LogForTestBase
    {
        readonly IInteractive _interactive;

        public LogForTestBase(IInteractive interactive)
        {
            Check.IsNotNull(interactive, nameof(interactive));
            _interactive = interactive;
        }

        protected void LogForTest(string key, string value)
        {
            var pair = new KeyValuePair<string, string>(key, value);
            var pairs = new[] { pair };
            _interactive.LogForTest(pairs);
        }
    }
}
