/*
 * Design-time subclass of FolderEntryViewModel that lets XAML set a Name and nest child items
 * directly as element content through Children.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection.DesignMode
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ContentProperty("Children")]
    internal sealed class FolderEntryViewModelDesignMode : FolderEntryViewModel
    {
        public string Name { get; set; } = string.Empty;

        public IEnumerable Children { get; set; } = Enumerable.Empty<object>();
    }
}
