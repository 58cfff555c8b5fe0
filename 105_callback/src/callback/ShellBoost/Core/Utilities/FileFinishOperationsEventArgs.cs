/*
 * Event arguments carrying one read-only HRESULT, which only code in this assembly can construct.
 */
using System;

namespace callback.ShellBoost.Core.Utilities {
    public sealed class FileFinishOperationsEventArgs : EventArgs {
        internal FileFinishOperationsEventArgs(int hr) { HResult = hr; }
        public int HResult { get; }
    }
}
