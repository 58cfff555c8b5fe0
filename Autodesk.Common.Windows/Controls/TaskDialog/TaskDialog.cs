using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Autodesk.Common.Windows.Controls.TaskDialog;

/// <summary>A Windows task dialog (TaskDialogIndirect of the version 6 common controls), described by its properties and shown modally.</summary>
public class TaskDialog
{
    private const int SOk = 0;
    private const int SFalse = 1;

    public string? WindowTitle { get; set; }

    public string? MainInstruction { get; set; }

    public string? Content { get; set; }

    public TaskDialogIcon MainIcon { get; set; }

    public TaskDialogCommonButtons CommonButtons { get; set; }

    public IList<TaskDialogButton>? Buttons { get; set; }

    /// <summary>The width in dialog units; 0 lets the dialog choose.</summary>
    public uint Width { get; set; }

    public string? Footer { get; set; }

    public string? ExpandedInformation { get; set; }

    public string? ExpandedControlText { get; set; }

    public string? CollapsedControlText { get; set; }

    public bool ExpandedByDefault { get; set; }

    /// <summary>Whether the details show in the footer area instead of under the content.</summary>
    public bool ExpandFooterArea { get; set; }

    /// <summary>Whether Esc, Alt+F4 and the close box end the dialog (with IDCANCEL) even without a Cancel button.</summary>
    public bool AllowDialogCancellation { get; set; }

    /// <summary>Whether &lt;a href="..."&gt; in the texts are links (reported as HyperlinkClicked).</summary>
    public bool EnableHyperlinks { get; set; }

    /// <summary>Whether the dialog is centred on its owner window instead of on the screen.</summary>
    public bool PositionRelativeToWindow { get; set; }

    public bool ShowMarqueeProgressBar { get; set; }

    public TaskDialogCallback? Callback { get; set; }

    /// <summary>Given back to the callback with each notification.</summary>
    public object? CallbackData { get; set; }

    /// <summary>Shows the dialog without an owner.</summary>
    public int Show() => Show(IntPtr.Zero);

    /// <summary>Shows the dialog over <paramref name="owner"/> and returns the id of the button that ended it.</summary>
    /// <exception cref="Win32Exception">The dialog can't be shown (no version 6 common controls, bad settings).</exception>
    public int Show(IntPtr owner)
    {
        var buttons = Buttons ?? Array.Empty<TaskDialogButton>();
        var buttonSize = Marshal.SizeOf(typeof(NativeButton));
        var buttonMemory = buttons.Count == 0 ? IntPtr.Zero : Marshal.AllocHGlobal(buttonSize * buttons.Count);
        try
        {
            for (var i = 0; i < buttons.Count; i++)
                Marshal.StructureToPtr(new NativeButton { Id = buttons[i].ButtonId, Text = buttons[i].ButtonText }, buttonMemory + i * buttonSize, false);
            NativeCallback callback = OnNotification;
            var config = new NativeConfig
            {
                Size = (uint)Marshal.SizeOf(typeof(NativeConfig)),
                Parent = owner,
                Flags = Flags(),
                CommonButtons = CommonButtons,
                WindowTitle = WindowTitle,
                MainIcon = new IntPtr((ushort)MainIcon),
                MainInstruction = MainInstruction,
                Content = Content,
                ButtonCount = (uint)buttons.Count,
                Buttons = buttonMemory,
                ExpandedInformation = ExpandedInformation,
                ExpandedControlText = ExpandedControlText,
                CollapsedControlText = CollapsedControlText,
                Footer = Footer,
                Callback = callback,
                Width = Width,
            };
            var result = TaskDialogIndirect(ref config, out var pressed, out _, out _);
            GC.KeepAlive(callback);
            if (result != SOk)
                throw new Win32Exception(result);
            return pressed;
        }
        finally
        {
            if (buttonMemory != IntPtr.Zero)
            {
                for (var i = 0; i < buttons.Count; i++)
                    Marshal.DestroyStructure(buttonMemory + i * buttonSize, typeof(NativeButton));
                Marshal.FreeHGlobal(buttonMemory);
            }
        }
    }

    private int Flags()
    {
        var flags = 0;
        if (EnableHyperlinks) flags |= 0x0001;
        if (AllowDialogCancellation) flags |= 0x0008;
        if (ExpandFooterArea) flags |= 0x0040;
        if (ExpandedByDefault) flags |= 0x0080;
        if (ShowMarqueeProgressBar) flags |= 0x0400;
        if (PositionRelativeToWindow) flags |= 0x1000;
        return flags;
    }

    private int OnNotification(IntPtr window, uint notification, UIntPtr wParam, IntPtr lParam, IntPtr referenceData)
    {
        if (Callback == null)
            return SOk;
        var kind = (TaskDialogNotification)notification;
        var value = (int)wParam.ToUInt32();
        var args = new TaskDialogNotificationArgs(
            kind,
            kind == TaskDialogNotification.ButtonClicked || kind == TaskDialogNotification.RadioButtonClicked ? value : 0,
            kind == TaskDialogNotification.HyperlinkClicked ? Marshal.PtrToStringUni(lParam) : null,
            kind == TaskDialogNotification.Timer ? (uint)value : 0,
            kind == TaskDialogNotification.ExpandoButtonClicked && value != 0);
        var keepOpen = Callback(new ActiveTaskDialog(window), args, CallbackData);
        return kind == TaskDialogNotification.ButtonClicked && keepOpen ? SFalse : SOk;
    }

    private delegate int NativeCallback(IntPtr window, uint notification, UIntPtr wParam, IntPtr lParam, IntPtr referenceData);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    private struct NativeButton
    {
        public int Id;
        public string Text;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    private struct NativeConfig
    {
        public uint Size;
        public IntPtr Parent;
        public IntPtr Instance;
        public int Flags;
        public TaskDialogCommonButtons CommonButtons;
        public string? WindowTitle;
        public IntPtr MainIcon;
        public string? MainInstruction;
        public string? Content;
        public uint ButtonCount;
        public IntPtr Buttons;
        public int DefaultButton;
        public uint RadioButtonCount;
        public IntPtr RadioButtons;
        public int DefaultRadioButton;
        public string? VerificationText;
        public string? ExpandedInformation;
        public string? ExpandedControlText;
        public string? CollapsedControlText;
        public IntPtr FooterIcon;
        public string? Footer;
        public NativeCallback Callback;
        public IntPtr CallbackData;
        public uint Width;
    }

    [DllImport("comctl32.dll", CharSet = CharSet.Unicode)]
    private static extern int TaskDialogIndirect(ref NativeConfig config, out int button, out int radioButton, out bool verificationChecked);
}
