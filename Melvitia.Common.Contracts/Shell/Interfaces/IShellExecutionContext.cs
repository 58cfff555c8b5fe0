using System;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellExecutionContext
{
    Guid DriveId { get; }

    IntPtr ParentWindowHandle { get; }
}
