/*
 * Describes how a job appears in the activity display: title, description, icon, an optional
 * learn-more link with its command, and UniqueId. UniqueId is the Guid that IJobContextMenuManager
 * is indexed by. TemplateType names the project selection and job templates.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal interface IDisplayJob
    {
        string Title { get; }
        string Description { get; }
        ICommand LearnMoreCommand { get; }
        bool ShowLearnMoreLink { get; }
        BitmapSource Icon { get; }
        Guid UniqueId { get; }
    }
    public enum TemplateType
    {
        SelectProjectTemplate,
        JobTemplate
    }
}
