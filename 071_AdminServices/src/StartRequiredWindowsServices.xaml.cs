using System.Windows;

namespace AdminServices
{
    /// <summary>
    /// There will be zero or more required services for a given host process (an exe);
    /// ask the user if we can start the required services after their host process is started.
    /// </summary>
    public partial class StartRequiredWindowsServices : Window
    {
        /// <summary>
        /// When exitOnlyButton is true, the start button is hidden and cancel reads Exit, so the
        /// dialog can only close without a true DialogResult.
        /// </summary>
        public StartRequiredWindowsServices(string title, string message, bool exitOnlyButton)
        {
            InitializeComponent();

            this.Title = title;
            _messageText.Text = message;
            if (exitOnlyButton)
            {
                startButton.Visibility = System.Windows.Visibility.Collapsed;
                cancelButton.Content = AdminServices.Properties.Resources.Exit;
            }
        }
        private void startButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            // Cancel relies on IsCancel in the XAML and returns false.
            this.DialogResult = true;
        }
    }
}
