/*
 * Collects the pieces of a message box through chained calls and turns them into a WPF window only
 * when Build is called. The Add methods queue component objects in display order and keep buttons
 * in a separate list; each component's Build creates or returns its WPF element. Build creates the
 * window and stacks the component elements top to bottom. It then appends a footer with the
 * buttons on the right and an optional help link, and returns the window inside a WindowWrapper.
 * Text and progress components listen to reporter events, push updates through the element's
 * dispatcher, and unsubscribe when the element unloads.
 */
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.ExtensionMethods;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Melvitia.Common.Utilities;
using Primitives = System.Windows.Controls.Primitives;
using WinThickness = System.Windows.Thickness;

namespace Melvitia.Applications.Tray.Dialogs.MessageBox
{
    /// <summary>
    ///     The builder and all the components required to build a highly custom and inter-operable message dialog
    /// </summary>
    /// <seealso cref="IMessageBoxBuilder" />
    internal partial class MessageBoxBuilder : IMessageBoxBuilder
    {
        #region Title Bar

        /// <summary>
        /// Default caption comes from the resources; SetCaption replaces it and the value goes
        /// straight to the window Title.
        /// </summary>
        private string                      _caption            = Resources.ProductNameShort;

        // ReSharper disable once InconsistentNaming
        private const double                DEFAULT_WIDTH       = 525.0;
        /// <summary>
        /// Used as the fixed window width; the height is sized to the content in
        /// CreateMessageBoxWindow.
        /// </summary>
        private double                      _width              = DEFAULT_WIDTH;
        /// <summary>
        /// Cleared by DisableTitleBar, which makes CreateMessageBoxWindow use WindowStyle.None and
        /// draw a borderless window.
        /// </summary>
        private bool                        _titleBarEnabled    = true;

        #endregion

        #region Components

        /// <summary>
        /// Insertion order is display order: Build adds each component's element to the stack panel
        /// from top to bottom.
        /// </summary>
        private readonly List<IMessageBoxComponent>
                                            _components = new List<IMessageBoxComponent>();

        #endregion

        #region Footer

        /// <summary>
        /// Kept apart from _components so buttons are laid out in the footer rather than the body,
        /// left to right in the order they were added.
        /// </summary>
        private readonly List<DialogButton> _buttons    = new List<DialogButton>();

        /// <summary>
        /// The footer shows a help link only when this is non-null; the command is optional and is
        /// attached to the same hyperlink.
        /// </summary>
        private Uri                         _helpLink;
        private ICommand                    _helpLinkCommand;

        private bool                        _topmost;
        /// <summary>
        /// Makes the window temporarily topmost until it has loaded, then activates it (see Build).
        /// </summary>
        private bool                        _bringToFrontOnShow;

        #endregion

        public IMessageBoxBuilder SetCaption(string caption)
        {
            _caption = caption;
            return this;
        }

        /// <summary>
        /// The value is not validated; it is applied unchanged as Window.Width.
        /// </summary>
        public IMessageBoxBuilder SetWidth(double width)
        {
            _width = width;
            return this;
        }

        #region Components

        /// <summary>
        /// Null or empty titles are skipped without error, so callers can pass optional text
        /// unchecked. The options delegate is stored and only runs when the element is built.
        /// </summary>
        public IMessageBoxBuilder AddTitle(string title, Action<ITextOptions> options = null)
        {
            if (!string.IsNullOrEmpty(title))
            {
                _components.Add(new Title(title, options));
            }
            return this;
        }

        IMessageBoxBuilder IMessageBoxBuilder.AddSubTitle(string subtitle, Action<ITextOptions> options)
        {
            if (!string.IsNullOrEmpty(subtitle))
            {
                _components.Add(new SubTitle(subtitle, options));
            }
            return this;
        }

        IMessageBoxBuilder IMessageBoxBuilder.AddText(string text, Action<ITextOptions> options)
        {
            if (!string.IsNullOrEmpty(text))
            {
                _components.Add(new Text(text, options));
            }
            return this;
        }

        /// <summary>
        /// The options delegate runs now, so the inlines are built into a TextBlock at add time; a
        /// null delegate yields an empty text block.
        /// </summary>
        IMessageBoxBuilder IMessageBoxBuilder.AddRichText(Action<IRichTextOptions> options)
        {
            var opts = new RichTextOptions();
            options?.Invoke(opts);

            _components.Add(new RichText(opts));
            return this;
        }

        /// <summary>
        /// The combo box control is created here, and the delegate runs immediately. This means
        /// SetSelectionHandler fires at once with the preselected first item.
        /// </summary>
        public IMessageBoxBuilder AddComboBox(IEnumerable<ComboBoxItem> items, Action<IComboBoxOptions> options)
        {
            var opts = new ComboBoxOptions(items);
            options?.Invoke(opts);

            _components.Add(new ComboBox(opts));
            return this;
        }

        /// <summary>
        /// The check box control is created here with its initial state; a handler set in the
        /// delegate only reacts to later changes.
        /// </summary>
        public IMessageBoxBuilder AddCheckBox(bool isChecked, string labelText, Action<ICheckBoxOptions> options)
        {
            var opts = new CheckBoxOptions(isChecked, labelText);
            options?.Invoke(opts);

            _components.Add(new CheckBox(opts));
            return this;
        }

        /// <summary>
        /// A null reporter throws ArgumentNullException here, at add time, from the ProgressBar
        /// constructor.
        /// </summary>
        public IMessageBoxBuilder AddProgressBar(IProgressBarReporter reporter)
        {
            _components.Add(new ProgressBar(reporter));
            return this;
        }

        /// <summary>
        /// Calling this again replaces both values. A null link suppresses the footer link even if
        /// a command is given.
        /// </summary>
        IMessageBoxBuilder IMessageBoxBuilder.AddHelp(Uri helpLink, ICommand command)
        {
            _helpLink = helpLink;
            _helpLinkCommand = command;
            return this;
        }

        #region Private Supporting Classes

        /// <summary>
        /// Every queued body component implements this, and AddVariableComponents calls Build on
        /// each in order.
        /// </summary>
        private interface IMessageBoxComponent
        {
            FrameworkElement Build();
        }

        internal class BaseComponent
        {
            protected BaseComponent()
            {
            }

            /// <summary>
            /// The "as" cast returns null when the resource exists but is not a Style, and the
            /// element is then left unstyled.
            /// </summary>
            public static Style LoadStyle(string styleName)
            {
                // Application.FindResource will throw an exception if the requested resource is not found
                return Application.Current.FindResource(styleName) as Style;
            }
        }

        internal class TextComponent : BaseComponent
        {
            /// <summary>
            /// A null text throws at once. The options delegate is not run here; it runs inside
            /// CreateTextBlock, so it runs again on every build.
            /// </summary>
            public TextComponent(string text, Action<ITextOptions> options = null)
            {
                this.text = text ?? throw new ArgumentNullException(nameof(text));
                this.options = options;
            }

            protected readonly string text;
            private readonly Action<ITextOptions> options;

            /// <summary>
            /// A null style name leaves the text block unstyled. Options apply in order: colour,
            /// weight, optional icon wrapper, then live text updates.
            /// </summary>
            public FrameworkElement CreateTextBlock(string style = null)
            {
                var textBlock = new TextBlock
                {
                    Text = text,
                    Style = style != null ? LoadStyle(style) : null
                };
                // ReSharper disable once InlineTypeCheckPattern
                FrameworkElement final = textBlock;

                if (options != null)
                {
                    var textOptions = new TextOptions();
                    options.Invoke(textOptions);

                    if (textOptions.Foreground != null)
                    {
                        // The nullable colour is turned into a new solid brush; without
                        // SetForeground the style's foreground stays.
                        textBlock.Foreground = new SolidColorBrush(textOptions.Foreground.Value);
                    }

                    if (textOptions.Bold)
                    {
                        textBlock.FontWeight = FontWeights.Bold;
                    }

                    // With an icon, the result becomes a DockPanel with the image docked left and
                    // the text filling the rest. Later updates still target the inner text block.
                    if (textOptions.Icon != null)
                    {
                        var panel = new DockPanel();
                        var icon = new Image
                        {
                            Source = textOptions.Icon.ToBitmapSource(),
                            Style = GetIconStyle()
                        };
                        panel.Children.Add(icon);
                        DockPanel.SetDock(icon, Dock.Left);
                        panel.Children.Add(textBlock);
                        panel.LastChildFill = true;

                        final = panel;
                    }

                    if (textOptions.DynamicTextReporter != null)
                    {
                        // The reporter may raise from any thread, so the new text is posted to the
                        // text block's dispatcher instead of being set directly.
                        void onDynamicTextChanged(object sender, DynamicTextChangedEventArgs e)
                        {
                            /* if UI is replaced, the MessageBox can load in another thread 
                               while UI is alive but not visible */
                            textBlock.Dispatcher.BeginInvoke(
                                DispatcherPriority.Normal,
                                (Action<string>) delegate(string value)
                                {
                                    textBlock.Text = value;
                                }, e.NewText);
                        }

                        textOptions.DynamicTextReporter.TextChanged += onDynamicTextChanged;
                        // Unsubscribing on Unloaded stops the reporter from keeping the text block
                        // alive and updating it after the window closes.
                        textBlock.Unloaded += delegate { textOptions.DynamicTextReporter.TextChanged -= onDynamicTextChanged; };
                    }
                }

                return final;
            }

            /// <summary>
            /// Overridden by Title to use the medium icon style; the other text components use the
            /// small one.
            /// </summary>
            protected virtual Style GetIconStyle() => LoadStyle("MessageBoxSmallIcon");
        }

        /// <summary>
        /// The dynamic text setter has no matching getter here; CreateTextBlock reads it from the
        /// concrete TextOptions.
        /// </summary>
        internal interface ITextOptions
        {
            Color?                          Foreground  { get; }
            bool                            Bold        { get; }
            System.Drawing.Bitmap           Icon        { get; }

            ITextOptions SetForeground(Color color);
            ITextOptions SetBold();
            ITextOptions SetIcon(System.Drawing.Bitmap image);
            ITextOptions SetDynamicTextReporter(IDynamicTextReporter dynamicTextReporter);
        }

        /// <summary>
        /// Every setter returns the same instance so several options can be chained inside one
        /// delegate.
        /// </summary>
        internal class TextOptions : ITextOptions
        {
            public Color?                   Foreground              { get; internal set; }
            public bool                     Bold                    { get; internal set; }
            public System.Drawing.Bitmap    Icon                    { get; internal set; }
            public IDynamicTextReporter     DynamicTextReporter     { get; internal set; }

            ITextOptions ITextOptions.SetForeground(Color color)
            {
                Foreground = color;
                return this;
            }

            public ITextOptions SetBold()
            {
                Bold = true;
                return this;
            }

            ITextOptions ITextOptions.SetIcon(System.Drawing.Bitmap image)
            {
                Icon = image;
                return this;
            }

            ITextOptions ITextOptions.SetDynamicTextReporter(IDynamicTextReporter dynamicTextReporter)
            {
                DynamicTextReporter = dynamicTextReporter;
                return this;
            }
        }

        /// <summary>
        /// Drives both the button's IsDefault/IsCancel flags and, in AddFooter, the dialog result:
        /// Default is true, Cancel is false, None is null.
        /// </summary>
        internal enum ButtonType
        {
            None,
            Default,
            Cancel
        }

        internal interface IButtonOptions
        {
            string          Text            { get; }
            IButtonOptions  SetText(string text);

            ButtonType      ButtonType      { get; }
            IButtonOptions  SetButtonType(ButtonType buttonType);

            bool            CloseOnClick    { get; }
            IButtonOptions  SetCloseOnClick(bool closeOnClick);

            Action          ClickedHandler  { get; }
            IButtonOptions  SetClickedHandler(Action handler);
        }

        /// <summary>
        /// Only AddOkButton hands callers this wider interface, so auto-close is offered for OK
        /// buttons only.
        /// </summary>
        internal interface IOkButtonOptions : IButtonOptions
        {
            TimeSpan?       AutoClose       { get; }
            IButtonOptions  SetAutoClose(TimeSpan autoClose);
        }

        internal sealed partial class ButtonOptions : IOkButtonOptions, IButtonOptions
        {
            public string                   Text                { get; private set; }
            public TimeSpan?                AutoClose           { get; private set; }
            public ButtonType               ButtonType          { get; private set; }
            public bool                     CloseOnClick        { get; private set; }
            public Action                   ClickedHandler      { get; private set; }

            /// <summary>
            /// A button closes the box when clicked unless SetCloseOnClick(false) says otherwise.
            /// </summary>
            public ButtonOptions(string text, ButtonType buttonType)
            {
                // Text and type start from the Add method's defaults; the caller's delegate may
                // then overwrite either.
                Text = text;
                ButtonType = buttonType;
                CloseOnClick = true;
            }

            IButtonOptions IButtonOptions.SetText(string text)
            {
                Text = text;
                return this;
            }

            IButtonOptions IOkButtonOptions.SetAutoClose(TimeSpan autoClose)
            {
                AutoClose = autoClose;
                return this;
            }

            IButtonOptions IButtonOptions.SetButtonType(ButtonType buttonType)
            {
                ButtonType = buttonType;
                return this;
            }

            IButtonOptions IButtonOptions.SetCloseOnClick(bool closeOnClick)
            {
                CloseOnClick = closeOnClick;
                return this;
            }

            IButtonOptions IButtonOptions.SetClickedHandler(Action handler)
            {
                ClickedHandler = handler;
                return this;
            }
        }

        /// <summary>
        /// Builds a stack of the styled title text above a divider border.
        /// </summary>
        internal sealed class Title : TextComponent, IMessageBoxComponent
        {
            public Title(string title, Action<ITextOptions> options = null) : base(title, options)
            {
            }

            public FrameworkElement Build()
            {
                return new StackPanel
                {
                    Children =
                    {
                        CreateTextBlock("MessageBoxTitle"),
                        new Border
                        {
                            Style = LoadStyle("MessageBoxDivider")
                        }
                    }
                };
            }

            protected override Style GetIconStyle() => LoadStyle("MessageBoxMediumIcon");
        }

        internal sealed class SubTitle : TextComponent, IMessageBoxComponent
        {
            public SubTitle(string text, Action<ITextOptions> options = null) : base(text, options)
            {
            }

            public FrameworkElement Build()
            {
                return CreateTextBlock("MessageBoxSummary");
            }
        }

        internal sealed class Text : TextComponent, IMessageBoxComponent
        {
            public Text(string text, Action<ITextOptions> options = null) : base(text, options)
            {
            }

            public FrameworkElement Build()
            {
                return CreateTextBlock("MessageBoxText");
            }
        }

        /// <summary>
        /// Each call appends one inline, so the calls' order is the reading order of the finished
        /// text.
        /// </summary>
        internal interface IRichTextOptions
        {
            IRichTextOptions AddText(string text);
            IRichTextOptions AddHyperLinkedText(string text, ICommand command);
            IRichTextOptions AddBoldText(string text);
        }

        internal class RichTextOptions : BaseComponent, IRichTextOptions
        {
            /// <summary>
            /// One wrapping TextBlock holds every inline; it is created with the options object and
            /// is what RichText.Build returns.
            /// </summary>
            public TextBlock Elements { get; } = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap
            };

            IRichTextOptions IRichTextOptions.AddText(string text)
            {
                // A plain string is added as an ordinary run with no extra formatting.
                Elements.Inlines.Add(text);
                return this;
            }

            IRichTextOptions IRichTextOptions.AddHyperLinkedText(string text, ICommand command)
            {
                // No NavigateUri is set, so clicking this link only executes the given command.
                var element = new Hyperlink(new Run(text))
                {
                    Command = command,
                    Style = LoadStyle("MessageBoxHyperLink")
                };

                Elements.Inlines.Add(element);
                return this;
            }

            IRichTextOptions IRichTextOptions.AddBoldText(string text)
            {
                var element = new Bold(new Run(text));

                Elements.Inlines.Add(element);
                return this;
            }
        }

        internal sealed class RichText : BaseComponent, IMessageBoxComponent
        {
            public RichText(RichTextOptions options)
            {
                this.options = options ?? throw new ArgumentNullException(nameof(options));
            }

            private readonly RichTextOptions options;

            public FrameworkElement Build()
            {
                // Returns the TextBlock prepared when the options ran, rather than creating a new
                // one.
                return options.Elements;
            }
        }

        internal sealed class ComboBox : BaseComponent, IMessageBoxComponent
        {
            public ComboBox(ComboBoxOptions options)
            {
                this.options = options ?? throw new ArgumentNullException(nameof(options));
            }

            private readonly ComboBoxOptions options;

            public FrameworkElement Build()
            {
                return options.Control;
            }
        }

        internal sealed class CheckBox : BaseComponent, IMessageBoxComponent
        {
            public CheckBox(CheckBoxOptions options)
            {
                this.options = options ?? throw new ArgumentNullException(nameof(options));
            }

            private readonly CheckBoxOptions options;

            public FrameworkElement Build()
            {
                return options.Control;
            }
        }

        /// <summary>
        /// The value is clamped into 0–100, so 150 becomes 100 and -5 becomes 0, matching the bar's
        /// default range.
        /// </summary>
        internal sealed class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress)
            {
                Progress = Autodesk.Common.Math.Clamp(progress, 0, 100);
            }

            public int Progress { get; }
        }

        internal interface IProgressBarReporter
        {
            event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        }

        internal class ProgressBar : BaseComponent, IMessageBoxComponent
        {
            public ProgressBar(IProgressBarReporter reporter)
            {
                this.reporter = reporter ?? throw new ArgumentNullException(nameof(reporter));
            }

            private readonly IProgressBarReporter reporter;

            public FrameworkElement Build()
            {
                // Starts empty at 0; later values arrive only through the reporter's events.
                var progressBar = new System.Windows.Controls.ProgressBar
                {
                    Style = LoadStyle("ProgressBar"),
                    Value = 0
                };

                // ReSharper disable once VariableHidesOuterVariable
                void OnProgressChanged(object sender, ProgressChangedEventArgs e)
                {
                    /* if UI is replaced, the MessageBox can load in another thread 
                   while UI is alive but not visible */
                    progressBar.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (Action<int>)delegate(int value)
                        {
                            progressBar.Value = value;
                        }, e.Progress);
                }

                // The handler is attached per build and detached when the bar unloads, so a closed
                // dialog no longer receives progress.
                reporter.ProgressChanged += OnProgressChanged;
                progressBar.Unloaded += delegate
                {
                    reporter.ProgressChanged -= OnProgressChanged;
                };

                return progressBar;
            }
        }

        internal sealed class HyperLink : TextComponent, IMessageBoxComponent
        {
            /// <summary>
            /// No text options are passed to the base, so the link text is never styled through
            /// options. The link is required and the command may be null.
            /// </summary>
            public HyperLink(string text, Uri link, ICommand command) : base(text)
            {
                this.command = command;
                this.link = link ?? throw new ArgumentNullException(nameof(link));
            }

            private readonly ICommand command;
            private readonly Uri      link;

            public FrameworkElement Build()
            {
                var textBlock = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center
                };

                // Both the navigation target and the command are set on the same hyperlink.
                var hyperlink = new Hyperlink(new Run(text))
                {
                    NavigateUri = link,
                    Command     = this.command,
                    Style       = LoadStyle("MessageBoxHyperLink")
                };
                textBlock.Inlines.Add(hyperlink);

                return textBlock;
            }
        }

        internal class DialogButton : BaseComponent, IMessageBoxComponent
        {
            private readonly IOkButtonOptions options;

            public DialogButton(IOkButtonOptions options)
            {
                this.options = options ?? throw new ArgumentNullException(nameof(options));
            }

            /// <summary>
            /// Read by AddFooter to decide whether to attach the handler that closes the window.
            /// </summary>
            public bool CloseOnClick => options.CloseOnClick;

            public FrameworkElement Build()
            {
                // Default gives IsDefault (Enter) and the default style, Cancel gives IsCancel
                // (Escape), and None gives neither.
                var buttonElement = new Button
                {
                    Content     = options.Text,
                    IsCancel    = options.ButtonType == ButtonType.Cancel,
                    IsDefault   = options.ButtonType == ButtonType.Default,
                    Style       = LoadStyle(
                        options.ButtonType == ButtonType.Default
                            ? "MessageBoxDefaultButton"
                            : "MessageBoxButton")
                };

                if (options.ClickedHandler != null)
                {
                    // This handler is attached here before AddFooter attaches its close handler,
                    // so the caller's action runs before the window closes.
                    buttonElement.Click += (a, b) => options.ClickedHandler();
                }

                if (options.AutoClose.HasValue)
                {
                    // Zero or negative durations start no countdown and leave the label unchanged.
                    if (options.AutoClose.Value.TotalSeconds > 0)
                    {
                        var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

                        // The fractional part is dropped, so a 10.7 second auto-close counts down
                        // from 10.
                        var secondsRemaining = (int)options.AutoClose.Value.TotalSeconds;
                        // The label is captured before the first update so each refresh formats
                        // from the original text, not the previous countdown.
                        var buttonBaseText = buttonElement.Content.ToString();

                        void updateButtonText()
                        {
                            // The resource format receives the base label and the remaining
                            // seconds as its two arguments.
                            buttonElement.Content = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.ButtonCountdown, buttonBaseText, secondsRemaining);
                        }
                        // Called once before the timer starts so the full count shows before the
                        // first tick.
                        updateButtonText();

                        void onTick(object sender, EventArgs e)
                        {
                            // With 3 seconds the label shows 3, then 2 and 1 on the first two
                            // ticks; on the third tick it reaches 0, the timer stops, and a click
                            // is raised.
                            secondsRemaining--;
                            updateButtonText();
                            if (secondsRemaining == 0)
                            {
                                timer.Stop();
                                // Raising ClickEvent runs the same handlers as a real click,
                                // including the caller's handler and the footer's close handler.
                                buttonElement.RaiseEvent(new RoutedEventArgs(Primitives.ButtonBase.ClickEvent));
                            }
                        }
                        timer.Tick += onTick;
                        // Stops the countdown if the button unloads first, for example when
                        // another button closes the window.
                        buttonElement.Unloaded += delegate { timer.Stop(); };

                        timer.Start();
                    }
                }

                return buttonElement;
            }
        }

        internal sealed class DynamicTextChangedEventArgs
        {
            public DynamicTextChangedEventArgs(string newText)
            {
                NewText = newText;
            }

            public string NewText { get; }
        }

        internal interface IDynamicTextReporter
        {
            event EventHandler<DynamicTextChangedEventArgs> TextChanged;
        }

        /// <summary>
        /// The WPF check box is created in the constructor, and both Checked and Unchecked route to
        /// one handler.
        /// </summary>
        internal sealed class CheckBoxOptions : BaseComponent, ICheckBoxOptions
        {
            public FrameworkElement Control => _checkBox;

            private System.Action<bool>         _checkedHandler;
            private readonly System.Windows.Controls.CheckBox _checkBox;

            public CheckBoxOptions(bool isChecked, string labelText)
            {
                _checkBox = new System.Windows.Controls.CheckBox
                {
                    VerticalAlignment   = VerticalAlignment.Center,
                    IsChecked           = isChecked,
                    Margin              = new WinThickness(0, 8, 0, 8),
                    Content             = new TextBlock
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        Text              = labelText
                    }
                };
                _checkBox.Checked += OnCheckBoxCheckChanged;
                _checkBox.Unchecked += OnCheckBoxCheckChanged;
            }

            /// <summary>
            /// Unlike the combo box, setting the handler does not call it; it only hears later
            /// changes.
            /// </summary>
            public ICheckBoxOptions SetCheckedHandler(Action<bool> handler)
            {
                _checkedHandler = handler;
                return this;
            }

            private void OnCheckBoxCheckChanged(object sender, RoutedEventArgs e)
            {
                // An indeterminate (null) state is reported as false.
                _checkedHandler?.Invoke(_checkBox.IsChecked.GetValueOrDefault());
            }
        }

        internal interface ICheckBoxOptions
        {
            ICheckBoxOptions SetCheckedHandler(Action<bool> handler);
        }

        /// <summary>
        /// DisplayMemberPath and SelectedValuePath in ComboBoxOptions bind to Name and Value, so
        /// Name is what the list shows.
        /// </summary>
        internal class ComboBoxItem
        {
            public ComboBoxItem(string name, object value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; }
            public object Value { get; }
        }

        internal class ComboBoxOptions : BaseComponent, IComboBoxOptions
        {
            private Action<ComboBoxItem>    _handler;

            public ComboBoxOptions(IEnumerable<ComboBoxItem> items)
            {
                // SelectedIndex 0 preselects the first item; with an empty sequence nothing is
                // selected and handlers receive null.
                Control = new System.Windows.Controls.ComboBox
                {
                    SelectedValuePath = "Value",
                    DisplayMemberPath = "Name",
                    ItemsSource = items,
                    SelectedIndex = 0
                };
                Control.SelectionChanged += (s, e) =>
                {
                    SendSelectedItemToHandler();
                };
            }

            public System.Windows.Controls.ComboBox Control { get; }


            /// <summary>
            /// The handler is called at once with the current selection, so the caller gets the
            /// initial value without waiting for a change.
            /// </summary>
            public IComboBoxOptions SetSelectionHandler(Action<ComboBoxItem> handler)
            {
                _handler = handler;
                SendSelectedItemToHandler();
                return this;
            }

            private void SendSelectedItemToHandler()
            {
                // The cast holds because ItemsSource is the ComboBoxItem sequence; a null
                // selection passes through as null.
                _handler?.Invoke((ComboBoxItem)Control.SelectedItem);
            }
        }

        internal interface IComboBoxOptions
        {
            IComboBoxOptions SetSelectionHandler(Action<ComboBoxItem> handler);
        }

        #endregion

        /// <summary>
        /// A generic button starts with empty text and no default/cancel role, so it closes with a
        /// null dialog result unless configured otherwise.
        /// </summary>
        IMessageBoxBuilder IMessageBoxBuilder.AddButton(Action<IButtonOptions> options)
        {
            return AddButton(options, string.Empty, ButtonType.None);
        }

        IMessageBoxBuilder IMessageBoxBuilder.AddOkButton(Action<IOkButtonOptions> options)
        {
            return AddButton(options, Resources.CommonButtonText_Ok, ButtonType.Default);
        }

        IMessageBoxBuilder IMessageBoxBuilder.AddCancelButton(Action<IButtonOptions> options)
        {
            return AddButton(options, Resources.CommonButtonText_Cancel, ButtonType.Cancel);
        }

        /// <summary>
        /// The interface-typed delegates from the public Add methods convert to this parameter by
        /// contravariance. The button is added even when the delegate is null, keeping its
        /// defaults.
        /// </summary>
        private IMessageBoxBuilder AddButton(Action<ButtonOptions> options, string initialButtonText, ButtonType buttonType)
        {
            var opts = new ButtonOptions(initialButtonText, buttonType);
            options?.Invoke(opts);

            var button = new DialogButton(opts);
            _buttons.Add(button);

            return this;
        }

        #endregion

        #region Finish

        IMessageBoxBuilder IMessageBoxBuilder.SetTopmost(bool topmost)
        {
            _topmost = topmost;
            return this;
        }

        IMessageBoxBuilder IMessageBoxBuilder.BringToFrontOnShow()
        {
            _bringToFrontOnShow = true;
            return this;
        }

        IMessageBoxBuilder IMessageBoxBuilder.DisableTitleBar()
        {
            _titleBarEnabled = false;
            return this;
        }

        IWindow IMessageBoxBuilder.Build()
        {
            // Create a window and an object to hold the result of the message box.
            // The button controls will be responsible for closing this window with a 
            // desired result instead of using the window.ShowDialog method return value.
            var window = CreateMessageBoxWindow(_caption, _width);

            // Components go in first and the footer last, so buttons always sit below the body.
            FrameworkElement finalElement;

            var stackPanel = new StackPanel { Margin = new WinThickness(24, 12, 24, 12) };
            AddVariableComponents(stackPanel);
            AddFooter(window, stackPanel);
            
            // Set first; the bring-to-front step below can override it.
            window.Topmost = _topmost;

            if (_bringToFrontOnShow)
            {
                // Topmost is forced on until the first Loaded event, when the handler removes
                // itself, clears Topmost and activates the window. After loading, Topmost is
                // therefore false whatever SetTopmost chose.
                window.Topmost = true;
                window.Loaded += ClearTopmost;
                void ClearTopmost(object sender, RoutedEventArgs e)
                {
                    window.Loaded -= ClearTopmost;
                    window.Topmost = false;
                    window.Activate();
                }
            }

            finalElement = stackPanel;
            window.Content = finalElement;
            // Only the wrapped window is returned; showing it is left to the caller.
            return new WindowWrapper(window);
        }

        /// <summary>
        /// Width is fixed, height follows the content, resizing is disabled, and the window opens
        /// centred on the screen.
        /// </summary>
        private System.Windows.Window CreateMessageBoxWindow(string caption, double width)
        {
            // Create a new window object with the specified settings.
            var movableWindow = new System.Windows.Window
            {
                Width               = width,
                ResizeMode          = ResizeMode.NoResize,
                SizeToContent       = SizeToContent.Height,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Title               = caption,
                // Remove after theme there is found
                FontSize            = 14
            };

            if (!_titleBarEnabled)
            {
                movableWindow.WindowStyle = WindowStyle.None;
            }

            WpfWinformsInterop.SetupWpfWindowToHostInWinforms(movableWindow);
            return movableWindow;
        }

        /// <summary>
        /// Each component builds its element here, in the order it was added.
        /// </summary>
        private void AddVariableComponents(Panel stackPanel)
        {
            foreach (var component in _components)
            {
                stackPanel.Children.Add(component.Build());
            }
        }

        private void AddFooter(Window window, Panel stackPanel)
        {
            // The button grid is docked right, and the help link is added after it so it fills the
            // remaining space on the left.
            var footerPanel = new DockPanel
            {
                LastChildFill = true,
                Margin = new WinThickness(0, 12, 0, 12)
            };

            // A single row with one column per button gives all buttons the same width.
            var buttonPanel = new Primitives.UniformGrid
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Rows = 1,
                Columns = _buttons.Count
            };

            for (var i = 0; i < _buttons.Count; i++)
            {
                var button = _buttons[i];

                // Throws if a button's Build does not return a Button, naming the button and this
                // method.
                var buttonElement = Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(button.Build() as Button, nameof(button), nameof(AddFooter));

                if (button.CloseOnClick)
                {
                    // Worked case: an OK button (Default) yields true, a Cancel button yields
                    // false, and a plain button yields null.
                    var dialogResultForButton = buttonElement?.IsDefault == true
                        ? true
                        : buttonElement?.IsCancel == true
                            ? false
                            : (bool?)null;

                    // Attached after the button's own click handler, so any caller action has
                    // already run when the window closes.
                    buttonElement.Click += (_, _) => CloseWithDialogResult(window, dialogResultForButton);
                }

                buttonPanel.Children.Add(buttonElement);
                // The column index keeps buttons in the order they were added.
                Grid.SetColumn(buttonElement, i);
            }

            footerPanel.Children.Add(buttonPanel);
            DockPanel.SetDock(buttonPanel, Dock.Right);

            if (_helpLink != null)
            {
                // The link label comes from the resources; the text is not configurable.
                var linkControl = new HyperLink(Resources.CommonButtonText_LearnMore, _helpLink, _helpLinkCommand);
                var textBlock = linkControl.Build();
                footerPanel.Children.Add(textBlock);
            }

            stackPanel.Children.Add(footerPanel);
        }

        /// <summary>
        /// Close is still called because, outside a modal loop, no dialog result is set and nothing
        /// else would close the window.
        /// </summary>
        private static void CloseWithDialogResult(Window window, bool? result)
        {
            SetDialogResultIfAppropriate(window, result);
            window.Close();
        }

        // Need to set dialog result if appropriate
        private static void SetDialogResultIfAppropriate(Window window, bool? result)
        {
            // Outside a modal loop a dialog result cannot be applied, so it is skipped and the
            // caller's Close still runs.
            if (!System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                // DialogResult can only be set when the window is displayed on the screen
                // using ShowDialog().  This may not be the case for all message boxes.
                // E.g. where message box displayed while the DWF window is being populated at startup.
                return;
            }

            // Only InvalidOperationException is swallowed; any other exception from setting
            // DialogResult propagates.
            Common.Utilities.Exceptions.ExceptionUtils.IgnoreExceptions(() => window.DialogResult = result,
                ex => ex is InvalidOperationException); // This exception might still be thrown after the ThreadModal check above
        }

        #endregion
    }
}
