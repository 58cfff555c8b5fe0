/*
 * Code-behind for a spinning progress indicator. It gives the control a 50 by 50 default size when
 * no usable size is set, starts the Rotation storyboard on load outside the designer, and on each
 * size change keeps LayoutRoot square and 20 units smaller than the shorter side. Three dependency
 * properties push their values into named parts of the markup through change callbacks:
 * SpinnerColor fills Circle, SpinnerText fills DisplayText, and ShowSpinnerText shows or collapses
 * DisplayText. Property-changed callbacks do not run for default values, so each part keeps its
 * markup state until its property is first changed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Autodesk.PresentationCore.Controls
{
    public partial class ProgressSpinner : UserControl
    {
        public ProgressSpinner()
        {
            // This must run first so that LayoutRoot, Circle and DisplayText exist before the
            // handlers and callbacks below touch them.
            InitializeComponent();
        }

        /// <summary>
        /// Set the default width and the height
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // An unset Width or Height is NaN, and NaN > 1 is false. If either side is missing or
            // at most 1, both become 50, so Width 200 with no Height gives a 50 by 50 control.
            if (Width > 1 && Height > 1)
            {
                return;
            }

            Width = Height = 50;
        }

        /// <summary>
        /// Start the rotation animation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In design mode the spinner stays still.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            // The resource lookup for Rotation starts at this control and walks up the resource
            // tree.
            var sb = (Storyboard)TryFindResource("Rotation");
            sb.Begin();
        }

        /// <summary>
        /// Adjust the size of the circle after the user resized the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This tests the explicit Width and Height rather than the actual size, so it also
            // passes once the 50 default from initialization is in place.
            if (Width > 1 && Height > 1)
            {
                var diameter = Math.Min(ActualWidth, ActualHeight);
                // The circle fits the shorter side less 20 units, floored at 0. An 80 by 60
                // control gives a 40 by 40 LayoutRoot, and a 15 by 15 control gives 0.
                LayoutRoot.Width = LayoutRoot.Height = Math.Max(0, diameter - 20);
            }
        }

        /// <summary>
        /// Gets or sets the spinner color
        /// </summary>
        public Brush SpinnerColor
        {
            get { return (Brush)GetValue(SpinnerColorProperty); }
            set { SetValue(SpinnerColorProperty, value); }
        }

        /// <summary>
        /// The default is Black, and changes pass through GetSpinnerColorPropertyChangedCallback
        /// into Circle.Fill.
        /// </summary>
        public static readonly DependencyProperty SpinnerColorProperty = DependencyProperty.Register(
            "SpinnerColor",
            typeof(Brush),
            typeof(ProgressSpinner),
            GetSpinnerColorPropertyMetadata());

        private static PropertyMetadata GetSpinnerColorPropertyMetadata()
        {
            var ret = new FrameworkPropertyMetadata
            {
                DefaultValue = Brushes.Black
            };
            ret.PropertyChangedCallback += new PropertyChangedCallback(GetSpinnerColorPropertyChangedCallback);
            return ret;
        }

        private static void GetSpinnerColorPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any value that is not a Brush, including null, throws instead of clearing the fill.
            if (e.NewValue is not Brush brush)
            {
                throw new InvalidOperationException(string.Format("'{0}' is not a valid value for 'SpinnerColor'", e.NewValue));
            }

            if (d is ProgressSpinner control)
            {
                control.Circle.Fill = brush;
            }
        }

        /// <summary>
        /// Gets or sets the Spinner text (must also set ShowSpinnerText property)
        /// </summary>
        public string SpinnerText
        {
            get { return (string)GetValue(SpinnerTextProperty); }
            set { SetValue(SpinnerTextProperty, value); }
        }
        /// <summary>
        /// The default is empty text, and changes are copied into DisplayText.Text.
        /// </summary>
        public static readonly DependencyProperty SpinnerTextProperty = DependencyProperty.Register(
            "SpinnerText",
            typeof(string),
            typeof(ProgressSpinner),
            GetSpinnerTextPropertyMetadata());

        private static PropertyMetadata GetSpinnerTextPropertyMetadata()
        {
            var ret = new FrameworkPropertyMetadata
            {
                DefaultValue = string.Empty
            };
            ret.PropertyChangedCallback += new PropertyChangedCallback(GetSpinnerTextPropertyChangedCallback);
            return ret;
        }

        private static void GetSpinnerTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null text is ignored, so DisplayText keeps whatever it showed before.
            if (e.NewValue is not string text)
            {
                return;
            }

            if (d is ProgressSpinner control)
            {
                control.DisplayText.Text = text;
            }
        }

        /// <summary>
        /// If true, show the spinner text
        /// </summary>
        public bool ShowSpinnerText
        {
            get { return (bool)GetValue(ShowSpinnerTextProperty); }
            set { SetValue(ShowSpinnerTextProperty, value); }
        }
        /// <summary>
        /// The default is false, and changes switch DisplayText's Visibility.
        /// </summary>
        public static readonly DependencyProperty ShowSpinnerTextProperty = DependencyProperty.Register(
            "ShowSpinnerText",
            typeof(bool),
            typeof(ProgressSpinner),
            GetShowSpinnerTextPropertyMetadata());

        private static PropertyMetadata GetShowSpinnerTextPropertyMetadata()
        {
            var ret = new FrameworkPropertyMetadata
            {
                DefaultValue = false
            };
            ret.PropertyChangedCallback += new PropertyChangedCallback(GetShowSpinnerTextPropertyChangedCallback);
            return ret;
        }

        private static void GetShowSpinnerTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool show = false;

            if (d is ProgressSpinner control)
            {
                // The new value is round-tripped through its string form. Only true shows the
                // text, while false or anything unparsable collapses it so it takes no layout
                // space.
                if (e.NewValue != null && bool.TryParse(e.NewValue.ToString(), out show) && show)
                {
                    control.DisplayText.Visibility = Visibility.Visible;
                }
                else
                {
                    control.DisplayText.Visibility = Visibility.Collapsed;
                }
            }
        }        
    }
}
