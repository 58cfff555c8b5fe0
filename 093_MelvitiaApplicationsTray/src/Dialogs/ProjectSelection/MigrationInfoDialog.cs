using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    /// <summary>
    /// Shows how the move of the projects to the new connection is going, and the projects that
    /// failed, from a <see cref="MigrationInfoDialogViewModel"/>; its layout is built in code.
    /// </summary>
    internal sealed class MigrationInfoDialog : Window
    {
        public MigrationInfoDialog(MigrationInfoDialogViewModel viewModel)
        {
            DataContext = viewModel;
            Width = 460;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SetBinding(TitleProperty, new Binding(nameof(MigrationInfoDialogViewModel.DialogTitle)));

            var panel = new StackPanel { Margin = new Thickness(24, 12, 24, 12) };
            panel.Children.Add(BoundText(nameof(MigrationInfoDialogViewModel.DialogBody)));
            panel.Children.Add(BoundText(nameof(MigrationInfoDialogViewModel.MigrationProgressStatus)));
            panel.Children.Add(BoundText(nameof(MigrationInfoDialogViewModel.FailedProjectsHeader)));

            var failedProjects = new ItemsControl();
            failedProjects.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(MigrationInfoDialogViewModel.FailedProjects)));
            panel.Children.Add(failedProjects);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            var learnMore = new Button { Content = Properties.Resources.CommonButtonText_LearnMore, Margin = new Thickness(0, 0, 8, 0), Padding = new Thickness(12, 2, 12, 2) };
            learnMore.SetBinding(Button.CommandProperty, new Binding(nameof(MigrationInfoDialogViewModel.LearnMoreCommand)));
            var close = new Button { Content = Properties.Resources.CommonButtonText_Close, IsCancel = true, IsDefault = true, Padding = new Thickness(12, 2, 12, 2) };
            close.Click += (_, _) => Close();
            buttons.Children.Add(learnMore);
            buttons.Children.Add(close);
            panel.Children.Add(buttons);

            Content = panel;
        }

        private static TextBlock BoundText(string path)
        {
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) };
            text.SetBinding(TextBlock.TextProperty, new Binding(path));
            return text;
        }
    }
}
