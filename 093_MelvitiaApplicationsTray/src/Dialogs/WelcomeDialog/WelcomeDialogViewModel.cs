/*
 * Supplies the welcome dialog's learn-more command, which the URL command factory builds from a
 * help address template with a {0} slot; both constructor arguments must be non-null.
 */
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.SingleSignOn;

namespace Melvitia.Applications.Tray.Dialogs.WelcomeDialog
{
    public class WelcomeDialogViewModel
    {
        public System.Windows.Input.ICommand LearnMoreCommand { get; }

        internal WelcomeDialogViewModel(ILoginManager loginManager, IShowUrlCommandFactory showUrlCommandFactory)
        {
            Check.IsNotNull(loginManager, nameof(loginManager));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));

            LearnMoreCommand = showUrlCommandFactory.Create(@"https://help.vendor.example/view/CONNECT/{0}/?guid=What_Is_Desktop-Connector");
        }
    }
}
