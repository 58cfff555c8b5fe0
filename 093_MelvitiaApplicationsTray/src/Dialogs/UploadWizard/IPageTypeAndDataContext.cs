/*
 * Pairs a page's view Type with the object used as its data context.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    interface IPageTypeAndDataContext
    {
        Type Type { get; }
        object DataContext { get; }
    }
}
