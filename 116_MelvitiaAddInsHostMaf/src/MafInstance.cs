using System;
using System.AddIn.Hosting;

namespace Melvitia.AddIns.Host.Maf
{
    /// <summary>
    /// An activated add-in: its host view, the token it came from and the process it runs in.
    /// </summary>
    internal sealed class MafInstance<T>
    {
        private readonly Func<MafInstance<T>, MafInstance<T>> _repair;

        public MafInstance(T contract, AddInToken token, AddInProcess process, Func<MafInstance<T>, MafInstance<T>> repair)
        {
            Contract = contract;
            Token = token;
            Process = process;
            _repair = repair;
        }

        public T Contract { get; private set; }

        public AddInToken Token { get; }

        public AddInProcess Process { get; private set; }

        /// <summary>
        /// Activates the add-in again through the repair callback and takes over the new view and process.
        /// </summary>
        public void Repair()
        {
            var repaired = _repair(this);
            Contract = repaired.Contract;
            Process = repaired.Process;
        }
    }
}
