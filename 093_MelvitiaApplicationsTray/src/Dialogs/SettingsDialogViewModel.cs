/*
 * View model behind the settings window. It exposes a command that opens a fixed page. It also
 * exposes a toggle that reads and writes straight through to the settings object it is given, so
 * the dialog keeps no copy of the value.
 */
using System.Windows.Input;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.NamespaceExtension.Contracts;

namespace Melvitia.Applications.Tray.Dialogs
{
    public class SettingsDialogViewModel
    {
        private readonly INseSettings _nseSettings;

        public ICommand LearnMoreCommand { get; }

        public bool ShowFullProperties
        {
            get => _nseSettings.ShowFullProperties;
            set => _nseSettings.ShowFullProperties = value;
        }

        internal SettingsDialogViewModel(IShowUrlCommandFactory showUrlCommandFactory, INseSettings nseSettings)
        {
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(nseSettings, nameof(nseSettings));
            LearnMoreCommand = showUrlCommandFactory.Create("https://beta.example");
            _nseSettings = nseSettings;
        }
    }
}
