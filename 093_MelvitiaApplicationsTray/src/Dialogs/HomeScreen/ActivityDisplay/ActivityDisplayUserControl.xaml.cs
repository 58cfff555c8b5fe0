/*
 * Code-behind for the activity panel. It binds the view model as data context and keeps the view
 * model's IsToolbarVisible flag in step with the active template and the login state. It forces a
 * content refresh when subscriptions change, and routes the ellipsis button click to the job's
 * context menu. The event subscriptions made in the constructor are removed on Unloaded.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Controls.ToolbarControl;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    /// <summary>
    /// Interaction logic for ActivityDisplayUserControl.xaml
    /// </summary>
    internal partial class ActivityDisplayUserControl : UserControl
    {
        private readonly ActivityDisplayViewModel _viewModel;
        private readonly EventHandlers _eventHandlers;
        private readonly ActivityDisplayContentSelector _templateSelector;

        public ActivityDisplayUserControl(ActivityDisplayViewModel viewModel) : this(viewModel, new EventHandlers(viewModel))
        {
        }

        private ActivityDisplayUserControl(ActivityDisplayViewModel viewModel, EventHandlers eventHandlers)
        {
            Check.IsNotNull(viewModel, nameof(viewModel));
            Check.IsNotNull(eventHandlers, nameof(eventHandlers));
            _viewModel = viewModel;
            _eventHandlers = eventHandlers;
            // DataContext is set before InitializeComponent so that bindings in the markup find
            // the view model as soon as they are created.
            DataContext = viewModel;
            InitializeComponent();

            // Reset the job context menu manager in case it was used before
            _viewModel.JobContextMenuManager.ResetInitialization();

            // Resources are only filled by InitializeComponent, so this lookup must come after it.
            // A missing key yields null, which the next check rejects.
            _templateSelector = (ActivityDisplayContentSelector)Resources["TemplateSelector"];
            Check.IsNotNull(_templateSelector, nameof(_templateSelector));
            _templateSelector.TemplateChanged += OnTemplateChanged;

            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _templateSelector.TemplateChanged -= OnTemplateChanged;
        }

        private void OnTemplateChanged(object sender, TemplateType template)
        {
            ChangeToolbarVisibility(template);
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_viewModel.IsLoggedIn))
            {
                ChangeToolbarVisibility(_templateSelector.ActiveTemplateType);
            }
            else if (e.PropertyName == nameof(_viewModel.HasSubscriptions) && ActivityContentControl != null)
            {
                // Clearing and then restoring the same content makes the ContentControl see a
                // change, so it picks its template again for the new subscription state. Assigning
                // the same object directly would not count as a change.
                var content = ActivityContentControl.Content;
                ActivityContentControl.Content = null;
                ActivityContentControl.Content = content;
            }
        }

        private void ChangeToolbarVisibility(TemplateType template)
        {
            // The toolbar shows only for the job template while the user is logged in. For
            // example, JobTemplate with IsLoggedIn false gives false.
            _viewModel.IsToolbarVisible = template == TemplateType.JobTemplate && _viewModel.IsLoggedIn;
        }

        private void ActivityControl_EllipsesButton_Click(object sender, RoutedEventArgs e)
        {
            _eventHandlers.OnEllipsesButtonClick(sender, e);
        }

        internal sealed class EventHandlers
        {
            private readonly IActivityDisplayViewModel _viewModel;

            public EventHandlers(IActivityDisplayViewModel viewModel)
            {
                Check.IsNotNull(viewModel, nameof(viewModel));
                _viewModel = viewModel;
            }

            public void OnEllipsesButtonClick(object sender, RoutedEventArgs e)
            {
                //Check if sender is of type Button -> Datacontext is Display Job -> invoke JobEllispes
                var button = (Button)sender;
                // The cast throws if the sender is not a Button. A button whose data context is
                // not a display job is ignored.
                if (!(button.DataContext is IDisplayJob displayJob))
                {
                    return;
                }

                // No menu is shown when the manager has no entry for this job's id.
                _viewModel.JobContextMenuManager[displayJob.UniqueId]?.Display(button);
            }
        }
    }
}
