/*
 * Wraps a Windows Forms message box, with one overload taking text and caption and one also taking
 * buttons and an icon; both return the DialogResult.
 */
using System.Windows.Forms;

namespace Melvitia.Applications.Tray.Dialogs.MessageBox
{
    internal interface IMessageBox
    {
        DialogResult Show(string text, string caption);
        DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
