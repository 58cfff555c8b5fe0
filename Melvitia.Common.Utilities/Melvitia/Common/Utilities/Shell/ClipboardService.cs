using System.Threading;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Shell;

/// <summary>Puts text on the Windows clipboard; the clipboard needs a single-threaded apartment, so other threads hand the call to one.</summary>
public sealed class ClipboardService : IClipboardService
{
    public void SetText(string text)
    {
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
        {
            System.Windows.Forms.Clipboard.SetText(text);
            return;
        }

        var thread = new Thread(() => System.Windows.Forms.Clipboard.SetText(text));
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
    }
}
