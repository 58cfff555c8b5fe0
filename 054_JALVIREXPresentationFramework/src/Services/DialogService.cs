using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;

namespace JALVIREX.PresentationFramework.Services
{
    /// <summary>
    /// Utility class to help the viewmodel trigger the opening of a new view and manage the opening and closing behaviors of that window.
    /// From the viewmodel, a view is defined with the fully qualified name of a class implementing the IView interface.
    /// </summary>
    public class DialogService
    {

        #region Show

        /// <summary>
        /// Opens a new dialog, initialized with the user preferences stored in a singleton DialogSettings instance.
        /// </summary>
        /// <param name="viewName">The name of the view to open, defined with its fully qualified name it must be a class implementing IView, and exist in the calling assembly, otherwise an exception is throw.</param>
        /// <param name="isModal">Defines whether the dialog window must be modal or not.</param>
        public static void ShowDialog(String viewName, bool isModal = false)
        {
            if (string.IsNullOrWhiteSpace(viewName))
            {
                throw new ArgumentNullException("viewName");
            }
            // GetCallingAssembly is evaluated here, so the view is looked up in the assembly that
            // called ShowDialog, not in this library. DefaultModal gives a fresh copy, while
            // Default is the shared instance.
            DoShowDialog(ViewFactory.GetView(viewName, Assembly.GetCallingAssembly()), isModal ? DialogSettings.DefaultModal : DialogSettings.Default);
        }

        /// <summary>
        /// Opens a new dialog, initialized with the user preferences stored in a singleton DialogSettings instance.
        /// </summary>
        /// <param name="view">The view instance to display.</param>
        /// <param name="isModal">Defines whether the dialog window must be modal or not.</param>
        public static void ShowDialog(IView view, bool isModal = false)
        {
            // The view's existing DataContext is used as the view model. If it isn't an
            // IViewModel, no Initialize or closing logic runs.
            DoShowDialog(view, isModal ? DialogSettings.DefaultModal : DialogSettings.Default);
        }

        /// <summary>
        /// Opens a new dialog, initialized with the user preferences stored in a singleton DialogSettings instance.
        /// </summary>
        /// <param name="view">The view instance to display in the dialog window.</param>
        /// <param name="viewModel">The view model to set in the view instance in DataContext property.</param>
        /// <param name="isModal">Defines whether the dialog window must be modal or not.</param>
        public static void ShowDialog(IView view, IViewModel viewModel, bool isModal = false)
        {
            ShowDialog(view, viewModel, isModal ? DialogSettings.DefaultModal : DialogSettings.Default);
        }

        /// <summary>
        /// Opens a dialog window initialized with the user preferences stored in a DialogSettings instance.
        /// </summary>
        /// <param name="viewName">The name of the view to open, defined with its fully qualified name it must be a class implementing IView, and exist in the calling assembly, otherwise an exception is throw.</param>
        /// <param name="settings">The user preferences for the dialog window.</param>
        public static void ShowDialog(String viewName, DialogSettings settings)
        {
            if (string.IsNullOrWhiteSpace(viewName))
            {
                throw new ArgumentNullException("viewName");
            }
            // A null settings object is rejected only after the view has already been created.
            DoShowDialog(ViewFactory.GetView(viewName, Assembly.GetCallingAssembly()), settings);
        }

        /// <summary>
        /// Opens a dialog window initialized with the user preferences stored in a DialogSettings instance.
        /// </summary>
        /// <param name="view">The view instance to display in the dialog window.</param>
        /// <param name="settings">The user preferences for the dialog window.</param>
        public static void ShowDialog(IView view, DialogSettings settings)
        {
            DoShowDialog(view, settings);
        }

        /// <summary>
        ///  Opens a dialog window initialized with the user preferences stored in a DialogSettings instance.
        /// </summary>
        /// <param name="view">The view instance to display in the dialog window.</param>
        /// <param name="viewModel">The view model to set in the view instance in DataContext property.</param>
        /// <param name="settings">The user preferences for the dialog window.</param>
        public static void ShowDialog(IView view, IViewModel viewModel, DialogSettings settings)
        {
            // DataContext is a dependency property on a UI object, so it is set on the UI thread.
            // Invoke waits for it, so the link exists before the window is built. A null view
            // model throws here.
            Application.Current.Dispatcher.Invoke(() => { view.SetDataContext(viewModel); });
            DoShowDialog(view, settings);
        }


        /// <summary>
        /// Builds a themed DXWindow around the view, ties the view model's lifecycle to the window
        /// and shows it.
        /// </summary>
        private static void DoShowDialog(IView view, DialogSettings settings)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // Invoke is synchronous. For a modal dialog this call returns only after the window
            // has closed; for a non-modal one it returns as soon as the window is shown.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Read once when the window is built. A DataContext set later is not wired to the
                // window.
                var viewmodel = (view.DataContext as IViewModel);

                // Create custom dialog window container.
                DXWindow dialogWindow = new DXWindow();

                // Only a non-blank name is applied. The Name setter rejects names that aren't
                // valid identifiers. IsDialogExists and ActivateDialog find windows by this name.
                if (!string.IsNullOrWhiteSpace(settings.DialogName))
                {
                    dialogWindow.Name = settings.DialogName;
                }

                // Put the passed in view into the custom dialog window container.
                dialogWindow.Content = view;

                // Set DevEx theme to use for window.
                if (!string.IsNullOrWhiteSpace(settings.DialogThemeName))
                {
                    // The settings' theme wins, then the application default. With neither set,
                    // the window keeps the theme it would otherwise inherit.
                    ThemeManager.SetThemeName(dialogWindow, settings.DialogThemeName);
                }
                else if (!string.IsNullOrWhiteSpace(WindowsManager.Instance.AppDefaultThemeName))
                {
                    ThemeManager.SetThemeName(dialogWindow, WindowsManager.Instance.AppDefaultThemeName);
                }                

                // Pass the dialog settings to the custom dialog window.
                dialogWindow.Title = settings.Title;
                dialogWindow.Icon = settings.Icon;
                dialogWindow.Height = settings.Height;
                dialogWindow.Width = settings.Width;
                dialogWindow.WindowStartupLocation = settings.WindowStartupLocation;
                dialogWindow.WindowState = settings.WindowState;
                dialogWindow.WindowStyle = settings.WindowStyle;
                dialogWindow.ResizeMode = settings.ResizeMode;
                dialogWindow.SizeToContent = settings.SizeToContent;
                dialogWindow.ShowInTaskbar = settings.ShowInTaskbar;
                // A null owner leaves the window unowned.
                dialogWindow.Owner = settings.Owner;

                // Lets the view reach its hosting window through ParentWindow.
                view.SetParentWindow(dialogWindow);

                // Assign the view model's close request to close the dialog window.
                dialogWindow.Loaded += (s, args) =>
                {
                    if (viewmodel != null)
                    {
                        // Initialize runs on a thread-pool task, off the UI thread, so the window
                        // appears without waiting for it. The view model must marshal any work
                        // that touches UI objects. ViewClose is subscribed only after Initialize
                        // returns or throws.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                viewmodel.Initialize();
                            }
                            finally
                            {
                                viewmodel.ViewClose += (s1, args1) =>
                                {
                                    dialogWindow.Close();
                                };
                            }
                        });
                    }
                };

                // Runs on every close path: the title bar, Escape and the view model's ViewClose.
                dialogWindow.Closing += (s, args) =>
                {
                    if (viewmodel != null)
                    {
                        var evarg = new ViewCloseEventArgs();
                        // The view model can veto the close through Cancel. When it does, the
                        // window stays open and nothing is disposed.
                        viewmodel.OnViewClosing(evarg);
                        args.Cancel = evarg.Cancel;
                        if (!evarg.Cancel)
                        {
                            viewmodel.Dispose();
                            // Activates the owner again, so focus returns to it once this window
                            // closes.
                            dialogWindow.Owner?.Activate();
                        }
                    }
                };

                dialogWindow.Closed += (s, args) =>
                {
                };


                dialogWindow.KeyDown += (s, args) =>
                {
                    // Escape goes through Close, so OnViewClosing can still cancel it.
                    if (args.Key == Key.Escape)
                    {
                        dialogWindow.Close();
                    }
                };

                if(settings.IsModalDialog)
                {
                    // ShowDialog blocks inside the dispatcher call until the window closes.
                    dialogWindow.ShowDialog();
                }
                else
                {
                    dialogWindow.Show();
                }
            });
        }

        #endregion


        #region Active & Hide

        /// <summary>
        /// Check whether there is already a window open in the application with the specified name.
        /// </summary>
        /// <param name="dialogName">The name of the dialog to look for.</param>
        public static bool IsDialogExists(string dialogName)
        {
            // Application.Windows lists only windows created on the application's UI thread. Names
            // are compared case-sensitively. Unnamed windows have an empty name, and a null
            // argument matches nothing.
            foreach (Window window in Application.Current.Windows)
            {
                if (window.Name.Equals(dialogName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Activates an open dialog window identified with the specified name.
        /// </summary>
        /// <param name="dialogName">The dialog to show again.</param>
        public static void ActivateDialog(string dialogName)
        {
            Window window = null;
            // The first window with a matching name wins, since nothing keeps names unique.
            foreach (Window win in Application.Current.Windows)
            {
                if (win.Name.Equals(dialogName))
                {
                    window = win;
                    break;
                }
            }

            if (window == null)
            {
                throw new InvalidOperationException(string.Format(Common.ExceptionMessages.DialogDoesNotExistException, dialogName));
            }

            window.Activate();
        }

        #endregion
    }
}
