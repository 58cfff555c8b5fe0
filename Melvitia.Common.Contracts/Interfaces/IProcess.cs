using System;
using System.Diagnostics;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProcess
{
    int Id { get; }

    IntPtr MainWindowHandle { get; }

    string ProcessName { get; }

    ProcessStartInfo StartInfo { get; }
}
