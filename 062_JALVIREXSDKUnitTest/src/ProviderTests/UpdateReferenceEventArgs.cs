/*
 * Event data for the local update-reference events, holding a file name set once at construction.
 */
using System;

namespace JALVIREX.SDK.UnitTest.ProviderTests
{
    public class UpdateReferenceEventArgs : EventArgs
    {
        public string FileName { get; private set; }

        public UpdateReferenceEventArgs(string filename)
        {
            FileName = filename;
        }
    }
}
