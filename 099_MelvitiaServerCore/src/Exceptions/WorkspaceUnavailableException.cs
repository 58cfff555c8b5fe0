namespace Melvitia.Server.Core.Exceptions
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Exception class used when the workspace folder can not be created nor accessed.
    /// </summary>
    public sealed class WorkspaceUnavailableException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceUnavailableException"/> class.
        /// </summary>
        /// <param name="workspacePath">Path of the workspace folder that could not be created or accessed. Never <c>null</c>.</param>
        /// <param name="inner">The inner exception thrown by lower-level API.</param>
        public WorkspaceUnavailableException(string workspacePath, Exception inner)
            : base(BuildMessage(workspacePath, inner), inner)
        {
            WorkspacePath = workspacePath;
        }

        /// <summary>
        /// Folder unavailable
        /// </summary>
        public string WorkspacePath { get; }

        /// <summary>
        /// Runs before the constructor body, so a null inner throws NullReferenceException instead
        /// of producing a message.
        /// </summary>
        private static string BuildMessage(string workspacePath, Exception inner)
        {
            return string.Format(CultureInfo.CurrentCulture, "The workspace folder '{0}' could not be created or accessed. {1}", workspacePath, inner.Message);
        }
    }
}
