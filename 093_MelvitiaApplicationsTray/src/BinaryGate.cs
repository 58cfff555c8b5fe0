/*
 * Atomic one-slot flag: TryAcquire succeeds only when it flips the value from 0 to 1, and Release
 * sets it back to 0.
 */
using System.Threading;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray
{
    internal sealed class BinaryGate : IBinaryGate
    {
        private int _pending;

        public bool TryAcquire()
        {
            return Interlocked.CompareExchange(ref _pending, 1, 0) == 0;
        }

        public void Release()
        {
            // atomic store
            Interlocked.Exchange(ref _pending, 0);
        }
    }
}
