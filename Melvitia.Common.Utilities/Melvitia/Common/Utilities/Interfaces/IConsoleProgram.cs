using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Interfaces;

public interface IConsoleProgram
{
    Task<Result> RunAsync(string[] args);
}
