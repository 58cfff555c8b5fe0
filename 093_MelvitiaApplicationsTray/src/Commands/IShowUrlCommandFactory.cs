/*
 * Builds an ICommand for the one URL string passed to each call.
 */
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Commands
{
    internal interface IShowUrlCommandFactory
    {
        ICommand Create(string url);
    }
}
