using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// The process's environment (System.Environment).
    /// </summary>
    internal sealed class SystemEnvironment : IEnvironment
    {
        public int TickCount => Environment.TickCount;

        public string GetFolderPath(Environment.SpecialFolder folder) => Environment.GetFolderPath(folder);

        public void Exit(int exitCode) => Environment.Exit(exitCode);
    }
}
