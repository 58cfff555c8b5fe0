/*
 * Fluent builder for a message box window. Every setter and Add method returns the builder so the
 * calls chain, and Build produces the IWindow. Most Add methods take an optional Action that
 * configures that piece through one of the MessageBoxBuilder option interfaces.
 */
using Melvitia.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.MessageBox
{
    internal interface IMessageBoxBuilder
    {
        IMessageBoxBuilder SetCaption(string title);

        IMessageBoxBuilder SetWidth(double width);

        IMessageBoxBuilder AddTitle(string title, Action<MessageBoxBuilder.ITextOptions> options = null);

        IMessageBoxBuilder AddSubTitle(string subtitle, Action<MessageBoxBuilder.ITextOptions> options = null);

        IMessageBoxBuilder AddText(string text, Action<MessageBoxBuilder.ITextOptions> options = null);

        IMessageBoxBuilder AddRichText(Action<MessageBoxBuilder.IRichTextOptions> options = null);

        /// <summary>
        /// AddComboBox and AddCheckBox require their options callback, unlike the text and button
        /// adders, whose callbacks default to null.
        /// </summary>
        IMessageBoxBuilder AddComboBox(IEnumerable<MessageBoxBuilder.ComboBoxItem> items, Action<MessageBoxBuilder.IComboBoxOptions> options);

        IMessageBoxBuilder AddCheckBox(bool isChecked, string labelText, Action<MessageBoxBuilder.ICheckBoxOptions> options);

        IMessageBoxBuilder AddProgressBar(MessageBoxBuilder.IProgressBarReporter reporter);

        IMessageBoxBuilder AddHelp(Uri helpLink, ICommand command);
        
        IMessageBoxBuilder AddButton(Action<MessageBoxBuilder.IButtonOptions> options = null);
        IMessageBoxBuilder AddOkButton(Action<MessageBoxBuilder.IOkButtonOptions> options = null);
        IMessageBoxBuilder AddCancelButton(Action<MessageBoxBuilder.IButtonOptions> options = null);
        IMessageBoxBuilder SetTopmost(bool topmost);

        IMessageBoxBuilder BringToFrontOnShow();

        IMessageBoxBuilder DisableTitleBar();

        /// <summary>
        /// Ends the chain: it returns the window rather than the builder.
        /// </summary>
        IWindow Build();
    }
}
