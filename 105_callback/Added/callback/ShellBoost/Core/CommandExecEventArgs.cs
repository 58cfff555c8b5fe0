using System;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// A command that the shell executes on a folder (IOleCommandTarget::Exec). A handler sets
    /// <see cref="HResult"/> and may set <see cref="Output"/>.
    /// </summary>
    public class CommandExecEventArgs : EventArgs
    {
        internal bool _outputSet;
        private object _output;

        public CommandExecEventArgs()
        {
            HResult = unchecked((int)0x80004001); // E_NOTIMPL until a handler answers
        }

        public ShellFolder Folder { get; internal set; }
        public Guid Group { get; internal set; }
        public int Id { get; internal set; }
        public OLECMDEXECOPT Options { get; internal set; }
        public object Input { get; internal set; }
        public int AuthNLevel { get; internal set; }
        public int AuthNSvc { get; internal set; }
        public int AuthZSvc { get; internal set; }
        public string CallerPrincipalName { get; internal set; }
        public int CallerProcessId { get; internal set; }
        public int HResult { get; set; }

        public object Output
        {
            get => _output;
            set
            {
                _output = value;
                _outputSet = true;
            }
        }
    }
}
