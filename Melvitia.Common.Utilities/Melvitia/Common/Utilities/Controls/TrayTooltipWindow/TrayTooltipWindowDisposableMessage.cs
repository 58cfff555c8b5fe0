using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvitia.Common.Utilities.Controls.TrayTooltipWindow;

/// <summary>
/// A small borderless window above the notification area that shows one message until this
/// object is disposed.
/// </summary>
public sealed class TrayTooltipWindowDisposableMessage : IDisposable
{
    private readonly Form _form;

    public TrayTooltipWindowDisposableMessage(string message)
    {
        Message = message;
        _form = new Form
        {
            FormBorderStyle = FormBorderStyle.None,
            ShowInTaskbar = false,
            TopMost = true,
            StartPosition = FormStartPosition.Manual,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            Padding = new Padding(8),
            BackColor = SystemColors.Info
        };
        _form.Controls.Add(new Label { Text = message, AutoSize = true, ForeColor = SystemColors.InfoText });
        _form.Load += (s, e) =>
        {
            var area = Screen.PrimaryScreen?.WorkingArea ?? new Rectangle(0, 0, 800, 600);
            _form.Location = new Point(area.Right - _form.Width - 8, area.Bottom - _form.Height - 8);
        };
        _form.Show();
    }

    public string Message { get; }

    public void Dispose()
    {
        if (_form.InvokeRequired)
        {
            _form.BeginInvoke(new Action(_form.Dispose));
        }
        else
        {
            _form.Dispose();
        }
    }
}
