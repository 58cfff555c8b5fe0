/*
 * Code-behind for a user control that exposes one bindable command property and otherwise only
 * loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    /// <summary>
    /// Interaction logic for NoProjectsControl.xaml
    /// </summary>
    internal partial class NoProjectsControl : UserControl
    {
        /// <summary>
        /// Registered under the name SelectProjectCommand, which matches the wrapper property
        /// rather than this field's name, so XAML and bindings must use that name.
        /// </summary>
        public static readonly DependencyProperty ProjectCommandProperty = DependencyProperty.Register(
            "SelectProjectCommand", 
            typeof(ICommand), 
            typeof(NoProjectsControl),
            new FrameworkPropertyMetadata());


        public NoProjectsControl()
        {
            InitializeComponent();
        }

        public ICommand SelectProjectCommand 
        { 
            get => (ICommand)GetValue(ProjectCommandProperty);
            set => SetValue(ProjectCommandProperty, value);
        }
    }
}
