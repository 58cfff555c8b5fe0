/*
 * Holds a header's fixed name and required flag; neither changes after construction.
 */
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public class HeaderViewModel: NotifyPropertyChangedBase
    {
        public string Name { get; }
        public bool IsRequired { get; }

        public HeaderViewModel(string name, bool isRequired)
        {
            Name = name;
            IsRequired = isRequired;
        }
    }
}
