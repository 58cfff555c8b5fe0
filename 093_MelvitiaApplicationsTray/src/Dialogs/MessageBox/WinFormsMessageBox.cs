using System.Windows.Forms;

namespace Melvitia.Applications.Tray.Dialogs.MessageBox
{
    /// <summary>
    /// Shows the Windows Forms message box.
    /// </summary>
    internal sealed class WinFormsMessageBox : IMessageBox
    {
        public DialogResult Show(string text, string caption) => System.Windows.Forms.MessageBox.Show(text, caption);

        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
    }
}
