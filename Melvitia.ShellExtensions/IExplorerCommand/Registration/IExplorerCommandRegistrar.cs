using System.Threading.Tasks;

namespace Melvitia.ShellExtensions.IExplorerCommand.Registration;

/// <summary>
/// Registers the sparse package that carries the Explorer context menu commands; the result tells
/// whether it is registered.
/// </summary>
public interface IExplorerCommandRegistrar
{
    Task<bool> TryRegisterSparseMsixAsync();
}
