/*
 * Hands out an IMessageBoxBuilder through a single Create method.
 */
namespace Melvitia.Applications.Tray.Dialogs.MessageBox
{
    internal interface IMessageBoxBuilderFactory
    {
        IMessageBoxBuilder Create();
    }
}
