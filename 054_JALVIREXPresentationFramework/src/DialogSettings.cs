using System.Windows;
using System.Windows.Media;

namespace JALVIREX.PresentationFramework
{
    /// <summary>
    /// Dialog class for specifying user preferences related to the rendering of UI within in a dialog window.
    /// </summary>
    public class DialogSettings
    {
        /// <summary>
        /// Singleton instance representing the default dialog settings, used for non-modal dialogs.
        /// </summary>
        public static DialogSettings Default { get; set; }

        /// <summary>
        /// The name of the dialog window.
        /// </summary>
        public string DialogName { get; set; }

        /// <summary>
        /// The title of the dialog window.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The icon of the dialog window.
        /// </summary>
        public ImageSource Icon { get; set; }

        /// <summary>
        /// The height of the dialog window.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// The width of the dialog window.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// The starting position of the dialog window when the dialog is show for the first time.
        /// </summary>
        public WindowStartupLocation WindowStartupLocation { get; set; }

        /// <summary>
        /// The state of the dialog window.
        /// </summary>
        public WindowState WindowState { get; set; }

        /// <summary>
        /// The border style of the dialog window.
        /// </summary>
        public WindowStyle WindowStyle { get; set; }

        /// <summary>
        /// The resize mode of the dialog window.
        /// </summary>
        public ResizeMode ResizeMode { get; set; }

        /// <summary>
        /// The SizeToContent mode of the dialog window.
        /// </summary>
        public SizeToContent SizeToContent { get; set; }

        /// <summary>
        /// Determines whether a top-level window should be displayed in the taskbar.
        /// </summary>
        public bool ShowInTaskbar { get; set; }

        /// <summary>
        /// Show the dialog as a modal dialog wwindow.
        /// </summary>
        public bool IsModalDialog { get; set; }

        /// <summary>
        /// The name of the unified theme to apply to the dialog. Can be nuull.
        /// </summary>
        public string DialogThemeName { get; set; }

        /// <summary>
        /// The owner of the dialog window.
        /// </summary>
        public Window Owner { get; set; }

        /// <summary>
        /// Runs once before the type is first used. Default is shared and settable, so changing its
        /// members changes every later non-modal dialog that uses it.
        /// </summary>
        static DialogSettings()
        {
            Default = CreateDefault();
        } 

        /// <summary>
        /// Singleton instance representing the default dialog settings, used for modal dialogs.
        /// </summary>
        public static DialogSettings DefaultModal
        {
            // Builds a new instance on every read, so changing one modal settings object never
            // affects another one or Default.
            get
            {
                var modalDialog = CreateDefault();
                modalDialog.IsModalDialog = true;
                return modalDialog;
            }
        }

        /// <summary>
        /// Members not set here keep their enum defaults: manual startup location, normal state, no
        /// resizing, manual sizing and no taskbar entry. DialogThemeName stays null, so the
        /// application default theme applies.
        /// </summary>
        private static DialogSettings CreateDefault()
        {
            return new DialogSettings()
            {
                Title = "Window",
                Height = 500,
                Width = 900,
                WindowStyle = WindowStyle.SingleBorderWindow
            };
        }

    }
}
