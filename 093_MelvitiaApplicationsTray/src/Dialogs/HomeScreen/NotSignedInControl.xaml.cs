/*
 * Code-behind for the signed-out control. It exposes two bindable dependency properties: the
 * command that starts sign-in and a Compact flag that defaults to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen;

public partial class NotSignedInControl : UserControl {
    public NotSignedInControl() {
        InitializeComponent();
    }

    /// <summary>
    /// The CLR wrappers go through GetValue and SetValue, so bindings, styles and XAML setters all
    /// see the same value.
    /// </summary>
    public ICommand SignInCommand {
        get => (ICommand)GetValue(SignInCommandProperty);
        set => SetValue(SignInCommandProperty, value);
    }

    public bool Compact {
        get => (bool)GetValue(CompactProperty);
        set => SetValue(CompactProperty, value);
    }

    public static readonly DependencyProperty SignInCommandProperty =
        DependencyProperty.Register(nameof(SignInCommand), typeof(ICommand), typeof(NotSignedInControl),
                                    new FrameworkPropertyMetadata());

    public static readonly DependencyProperty CompactProperty =
        DependencyProperty.Register(nameof(Compact), typeof(bool), typeof(NotSignedInControl),
                                    new PropertyMetadata(false));
}
