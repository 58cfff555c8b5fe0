using System;
using System.Threading.Tasks;
using JALVIREX.Testing.TestPlugins.Core;

namespace JALVIREX.Service.Contracts.Interfaces
{
    /// <summary>
    /// Runs operations on files for a requester outside the harness's own view.
    /// </summary>
    public interface IOperListener
    {
        Task SetOperationFileAsync(string fileName, Action<OperCallbackEventArgs> callback);

        void NotifyOperationChanged(string operationIdentifier, string selectedFilePath);

        void SetProcessStatsAvailable(int memory, int cpu);
    }
}
