namespace FileSystemMonitor.Core
{
    using System;
    using System.Diagnostics;

    public class ProcessOwner
    {
        #region FieldMembers

        private bool m_eventRegistered;

        #endregion FieldMembers

        #region ConstructorMethods

        internal ProcessOwner(Process process, string owner)
        {
            Process = process;
            ProcessId = Process.Id;
            Owner = owner;
        }

        #endregion ConstructorMethods

        #region PropertyMethods

        public Process Process { get; private set; }

        public int ProcessId { get; private set; }

        public string Owner { get; private set; }

        /// <summary>
        /// The key is built from the process id and the owner, so a reused process id under another
        /// owner compares unequal, e.g. "1234-alice" and "1234-bob".
        /// </summary>
        private string Id => ProcessId.ToString() + "-" + Owner;// We shouldn't assume that process Ids are unique over machine time/reboot usage. Hence using graph of process Id and Owner

        #endregion PropertyMethods

        #region BehaviorMethods

        /// <summary>
        /// Only the first handler ever registers; later calls are ignored even when they pass a
        /// different handler.
        /// </summary>
        public void RegisterProcessExitEvent(EventHandler processExitEventHandler)
        {
            if (m_eventRegistered)
            {
                return;
            }

            m_eventRegistered = true;
            // Exited is raised only when EnableRaisingEvents is true, so it has to be set before
            // the handler can fire.
            Process.EnableRaisingEvents = true;
            Process.Exited += processExitEventHandler;
        }

        #endregion BehaviorMethods

        #region OverridenMethods

        public override bool Equals(object obj)
        {
            ProcessOwner processOwner = obj as ProcessOwner;
            if (processOwner == null)
            {
                return false;
            }

            // Owner is compared without case, so "1234-Alice" equals "1234-alice"; GetHashCode
            // hashes the Id without case as well, so equal owners hash alike.
            return processOwner.Id.Equals(Id, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Id);

        #endregion OverridenMethods
    }
}
