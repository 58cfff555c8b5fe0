/*
 * Picks the WPF template for the home screen view model. The activity template is the default.
 * When signed out, the login template is used unless the selected drive's activity control has
 * queued jobs. When signed in with no drive displays, the no-entitlement template is used.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay;
using Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen;

public class HomeScreenContentSelector : DataTemplateSelector {
    public DataTemplate? LoginTemplate { get; set; }
    public DataTemplate? ActivityDisplayTemplate { get; set; }
    public DataTemplate? NoEntitlementTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container) {
        var template = ActivityDisplayTemplate!;

        if (item is HomeScreenViewModel { IsLoggedIn: false }) {
            if ((item as HomeScreenViewModel)!.SelectedDriveDisplay?.ViewModelUserControl is ActivityDisplayControl { HasQueuedJobs: true })
                template = ActivityDisplayTemplate!;
            else
                template = LoginTemplate!;

        } else if (item is HomeScreenViewModel { IsLoggedIn: true } hsvm && !hsvm.DriveDisplays.Any()) {
            // Falls back to the activity template when no no-entitlement template has been set.
            template = NoEntitlementTemplate ?? template;
        }

        return template;
    }
}
