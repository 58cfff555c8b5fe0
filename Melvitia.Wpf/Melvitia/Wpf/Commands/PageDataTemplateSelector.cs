using System.Windows;
using System.Windows.Controls;

namespace Melvitia.Wpf.Commands;

/// <summary>Picks the data template whose data type is the type of the page shown.</summary>
public sealed class PageDataTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (item is null || !(container is FrameworkElement element))
        {
            return base.SelectTemplate(item, container);
        }

        return element.TryFindResource(new DataTemplateKey(item.GetType())) as DataTemplate
            ?? base.SelectTemplate(item, container);
    }
}
