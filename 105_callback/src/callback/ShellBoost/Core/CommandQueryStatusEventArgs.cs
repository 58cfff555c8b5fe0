using System;
using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsShell;
using static callback.ShellBoost.Core.WindowsShell.ErrorCode;
using static callback.ShellBoost.Core.WindowsShell.OLECMDF;
using static callback.ShellBoost.Core.WindowsShell.OLECMDTEXTF;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Carries one command-status query. Identifiers and Flags are parallel lists: the flags at a
    /// position belong to the identifier at the same position.
    /// </summary>
    public sealed class CommandQueryStatusEventArgs : EventArgs
    {
        internal readonly List<int> _identifiers = new List<int>();
        internal readonly List<OLECMDF> _flags = new List<OLECMDF>();

        internal CommandQueryStatusEventArgs()
        {
            // A handler that never sets HResult leaves E_NOTIMPL, which reports the query as not
            // implemented.
            HResult = E_NOTIMPL;
        }

        /// <summary>
        /// The target folder.
        /// </summary>
        public ShellFolder Folder { get; internal set; }

        /// <summary>
        /// The command group.
        /// </summary>
        public Guid Group { get; internal set; }

        /// <summary>
        /// The command identifiers needing a query.
        /// </summary>
        public IReadOnlyList<int> Identifiers => _identifiers.AsReadOnly();

        /// <summary>
        /// The OLECMDF flags for each command.
        /// </summary>
        public IReadOnlyList<OLECMDF> Flags => _flags.AsReadOnly();

        /// <summary>
        /// Required OLECMDTEXTF. Might be null. Depending on this value, set the <see cref="CommandText"/> to a status text or to a name.
        /// </summary>
        public OLECMDTEXTF? RequiredCommandTextType { get; internal set; }

        /// <summary>
        /// The type of text requested. It must match the <see cref="RequiredCommandTextType"/> unless it's null.
        /// </summary>
        public OLECMDTEXTF CommandTextType { get; set; }

        /// <summary>
        /// The text for the type required.
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// OBSARIO client computed HRESULT.
        /// </summary>
        public int HResult { get; set; }

        /// <summary>
        /// Set an OLECMDF flags for a specific command (ex: idm).
        /// </summary>
        /// <param name="identifier">Identifier (ex: idm) to modify.</param>
        /// <param name="flags">The new flags.</param>
        public void SetFlags(int identifier, OLECMDF flags)
        {
            // FindIndex stops at the first match, so with a duplicate identifier only its first
            // position gets the new flags.
            int index = _identifiers.FindIndex((i) =>
                    {
                        return i == identifier;
                    });
            // Only identifiers present in the query can be set; any other throws
            // ArgumentException.
            if (index < 0)
                throw new ArgumentException(null, nameof(identifier));

            // Relies on _flags holding an entry for every identifier; a shorter _flags list makes
            // this indexer throw.
            _flags[index] = flags;
        }
    }
}
