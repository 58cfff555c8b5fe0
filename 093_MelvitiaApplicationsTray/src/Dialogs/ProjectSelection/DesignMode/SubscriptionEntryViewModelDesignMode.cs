/*
 * Design-time subclass of SubscriptionEntryViewModel whose selection, enablement, tooltip, error
 * and name values are plain settable properties, with children given as XAML content. IsEnabled
 * starts as true. Construction goes through the base's protected constructor, which calls
 * WpfUtils.ValidateIsInDesignMode.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection.DesignMode
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ContentProperty("Children")]
    internal sealed class SubscriptionEntryViewModelDesignMode : SubscriptionEntryViewModel
    {
        public bool IsSelected { get; set; }
        
        public bool IsEnabled { get; set; } = true;

        public string ToolTipText { get; set; } = string.Empty;

        public bool HasError { get; set; }

        public string Name { get; set; } = string.Empty;

        public IEnumerable Children { get; set; } = Enumerable.Empty<object>();
    }
}
