/*
 * Defines a sealed exception that carries one flag, ShouldCer, alongside the message; the
 * parameterless constructor leaves it false and the other two take it from the caller.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using Melvitia.Common.Utilities.Exceptions;

namespace Melvitia.Server.Core.Exceptions
{
    /// <summary>
    /// Signals when we should orderly shutdown the process.
    /// </summary>
    [Serializable]
    public sealed class ExitException : Exception
    {
        public ExitException()
        {
            ShouldCer = false;
        }

        public ExitException(string message, bool shouldCer) : base(message)
        {
            ShouldCer = shouldCer;
        }

        public ExitException(string message, Exception inner, bool cer) : base(message, inner)
        {
            ShouldCer = cer;
        }
        
        /// <summary>
        /// Has a public setter, so the flag can still change after construction.
        /// </summary>
        public bool ShouldCer { get; set; }
    }
}
