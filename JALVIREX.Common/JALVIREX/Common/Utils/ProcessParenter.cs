using System.Collections.Generic;
using System.Linq;
using JALVIREX.Common.Contracts.DotNetSystem;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Ties started child processes to this one: on Dispose, every child still running is killed.
    /// </summary>
    public sealed class ProcessParenter : IProcessParenter
    {
        private readonly List<IProcess> _children = new List<IProcess>();

        public void AddChildProcess(IProcess process)
        {
            lock (_children)
            {
                _children.Add(process);
            }
        }

        public void Dispose()
        {
            IProcess[] children;
            lock (_children)
            {
                children = _children.ToArray();
                _children.Clear();
            }
            foreach (var child in children.Where(c => !c.HasExited))
            {
                child.Kill();
            }
        }
    }
}
