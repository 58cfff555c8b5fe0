using System;
using System.Windows;
using System.Windows.Controls;
using DataTemplate = System.Windows.DataTemplate;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    /// <summary>
    /// Chooses between the job list and the project-selection prompt for the activity display, and
    /// reports which one it picked.
    /// </summary>
    public class ActivityDisplayContentSelector : DataTemplateSelector
    {
        /// <summary>
        /// Used to notify interested parties when the template data being presented is changed.
        /// </summary>
        public event EventHandler<TemplateType> TemplateChanged;

        /// <summary>
        /// The data template to be displayed by the content control when the active template is the <see cref="TemplateType.SelectProject"/> template
        /// </summary>
        public DataTemplate SelectProjectTemplate { get; set; }

        /// <summary>
        /// The data template to be displayed by the content control when the active template is the <see cref="TemplateType.Job"/> template
        /// </summary>
        public DataTemplate JobTemplate { get; set; }

        /// <summary>
        /// Returns the currently active template
        /// </summary>
        public TemplateType ActiveTemplateType { get; private set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var template = JobTemplate;
            // Any item that is not an ActivityDisplayViewModel, including null, falls back to the
            // job template. Only a view model with no subscriptions gets the project prompt.
            if (item is ActivityDisplayViewModel viewModel && !viewModel.HasSubscriptions)
            {
                template = SelectProjectTemplate;
            }

            // This compares references. If both properties hold the same template, the result is
            // always Job.
            ActiveTemplateType = template == JobTemplate 
                ? TemplateType.JobTemplate 
                : TemplateType.SelectProjectTemplate;

            // Raised on every selection, even when the type has not changed. Handlers must
            // tolerate repeats.
            TemplateChanged?.Invoke(this, ActiveTemplateType);

            return template;
        }
    }
}
