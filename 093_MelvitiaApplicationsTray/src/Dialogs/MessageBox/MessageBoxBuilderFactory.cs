
/*
 * Creates a new MessageBoxBuilder on each call, so callers never share builder state.
 */
namespace Melvitia.Applications.Tray.Dialogs.MessageBox
{
    internal sealed class MessageBoxBuilderFactory : IMessageBoxBuilderFactory
    {
        public IMessageBoxBuilder Create()
        {
            return new MessageBoxBuilder();
        }
    }
}
