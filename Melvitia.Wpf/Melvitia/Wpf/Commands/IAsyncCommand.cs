using System.Threading.Tasks;
using System.Windows.Input;

namespace Melvitia.Wpf.Commands;

public interface IAsyncCommand : ICommand
{
    Task ExecuteAsync(object parameter);
}
