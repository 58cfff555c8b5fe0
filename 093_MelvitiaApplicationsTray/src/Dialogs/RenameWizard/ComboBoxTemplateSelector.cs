/*
 * Chooses the ComboBox item template. An OptionViewModel whose IsSelected is true gets
 * SelectedTemplate, and every other item gets DropdownTemplate. If either template is unset, the
 * base DataTemplateSelector decides.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public class ComboBoxTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DropdownTemplate { get; set; }

        public DataTemplate SelectedTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (DropdownTemplate != null && SelectedTemplate != null)
            {
                if (item is OptionViewModel optionVm && optionVm.IsSelected)
                {
                    return SelectedTemplate;
                }

                return DropdownTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
