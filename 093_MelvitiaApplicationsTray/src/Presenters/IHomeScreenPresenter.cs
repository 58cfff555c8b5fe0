/*
 * Home screen presenter that can pre-warm before showing, can open with its menu already shown,
 * and exposes analyzable view models.
 */
using System.Collections.ObjectModel;
using Melvitia.Applications.Tray.Dialogs.HomeScreen;

namespace Melvitia.Applications.Tray.Presenters
{
    internal interface IHomeScreenPresenter
    {
        void Show(bool showMenuOnHomeScreenOpen);
        void PreWarm();
        ObservableCollection<IAnalyzableViewModel> AnalyzableViewModels { get; }
    }
}
