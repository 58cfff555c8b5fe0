/*
 * Chooses the WPF template for a troubleshooting category view model by its Id. It uses the same
 * Id strings that the dialog view model uses to create those view models, and other Ids fall back
 * to the base selector.
 */
using Autodesk.Common.Exceptions;
using System.Windows;
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting
{
    public class TroubleshootingCategoryDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LocalScanChangesTemplate
        {
            get;
            set;
        }

        public DataTemplate CloudUpdatesTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items are expected to be TroubleshootingDialogViewModelBaseCategory instances; the
            // as cast yields null for anything else, and that null is what GetNonNullOrThrow
            // receives.
            var viewModel = (item as TroubleshootingDialogViewModelBaseCategory).GetNonNullOrThrow(nameof(item), nameof(SelectTemplate));
            return viewModel.Id switch
            {
                "LocalScan" => LocalScanChangesTemplate,
                "CloudUpdates" => CloudUpdatesTemplate,
                _ => base.SelectTemplate(item, container),
            };
        }
    }
}
