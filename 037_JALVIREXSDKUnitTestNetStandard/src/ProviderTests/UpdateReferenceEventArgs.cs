/*
 * Event data carrying one file name, which is set once at construction and read-only outside the
 * class.
 */
using System;

namespace JALVIREX.SDK.UnitTest.NetStandard.ProviderTests
{
    public class UpdateReferenceEventArgs : EventArgs
    {
        public string FileName { get; private set; }
        public UpdateReferenceEventArgs(string filename)
        {
            this.FileName = filename;
        }
    }
}
