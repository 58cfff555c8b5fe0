using System;
using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.ShellBoost
{
    /// <inheritdoc />
    /// <summary>
    /// Stores context information that can be used to asynchronously invoke method commands
    /// </summary>
    internal class ShellExecutionContext : IShellExecutionContext
    {
        /// <summary>
        /// The drive id and window handle are captured up front so a command running later can
        /// still reach them.
        /// </summary>
        public ShellExecutionContext(Guid driveId, IntPtr parentWindowHandle)
        {
            DriveId = driveId;
            ParentWindowHandle = parentWindowHandle;
        }

        /// <inheritdoc />
        public Guid DriveId { get; }

        /// <inheritdoc />
        public IntPtr ParentWindowHandle { get; }
    }
}
