/*
 * Design-time view model for a selection item, with settable names and error and selection flags.
 * Its constructor calls WpfUtils.ValidateIsInDesignMode before setting both names to empty
 * strings.
 */
using System.ComponentModel;
using Melvitia.Wpf.Utils;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection.DesignMode
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class MySelectionsItemViewModelDesignMode
    {
        public string FullName { get; set; }
        
        public string Name { get; set; }

        public MySelectionsItemViewModelDesignMode()
        {
            WpfUtils.ValidateIsInDesignMode();

            FullName = string.Empty;
            Name = string.Empty;
        }

        public bool HasError { get; set; }

        public bool IsSelected { get; set; }
    }
}
