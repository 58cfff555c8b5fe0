/*
 * A page view model factory that also announces, through an event, each SelectPageViewModel it
 * creates.
 */
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using System;

namespace Melvitia.Applications.Tray.Dialogs
{
    internal interface ISelectPageViewModelFactory : IPageViewModelFactory
    {
        event Action<SelectPageViewModel> SelectPageViewModelCreated;
    }
}
