/*
 * Forwards the opt-in dialog request to AdpUtils, passing IntPtr.Zero as its handle argument.
 */
using System;
using Melvitia.Applications.Tray.Utilities;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class AdpOptInPresenter : IAdpOptInPresenter
    {
        public void DisplayOptInDialog()
        {
            AdpUtils.DisplayOptInDialog(IntPtr.Zero);
        }
    }
}
