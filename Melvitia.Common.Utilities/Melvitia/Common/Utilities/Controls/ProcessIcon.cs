using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Melvitia.Common.Utilities.Controls.TrayTooltipWindow;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Common.Utilities.Controls;

/// <summary>The product's icon in the notification area, with its tooltip, menu and balloons.</summary>
public sealed class ProcessIcon : ITrayNotification, IDisposable
{
    /// <summary>Windows limits a notification icon's tooltip to 63 characters.</summary>
    public const int MaxTooltipLength = 63;

    private readonly NotifyIcon _notifyIcon = new NotifyIcon();
    private readonly ContextMenuStrip _menu = new ContextMenuStrip();
    private IconWithTooltip? _iconAndTooltip;

    public ProcessIcon()
    {
        _notifyIcon.ContextMenuStrip = _menu;
        _notifyIcon.DoubleClick += (s, e) => IconDoubleClicked?.Invoke(this, EventArgs.Empty);
        _notifyIcon.Visible = true;
    }

    public event EventHandler? IconDoubleClicked;

    public IconWithTooltip? IconAndTooltip
    {
        get => _iconAndTooltip;
        set
        {
            _iconAndTooltip = value;
            _notifyIcon.Icon = value?.Icon;
            var tooltip = value?.Tooltip ?? string.Empty;
            _notifyIcon.Text = tooltip.Length > MaxTooltipLength ? tooltip.Substring(0, MaxTooltipLength) : tooltip;
        }
    }

    public void UpdateMenuItems(IEnumerable<ToolStripItem> menuItems)
    {
        _menu.Items.Clear();
        _menu.Items.AddRange(menuItems.ToArray());
    }

    public void ShowBalloon(int timeout, string title, string message, ToolTipIcon icon)
    {
        _notifyIcon.BalloonTipTitle = title ?? string.Empty;
        _notifyIcon.BalloonTipText = string.IsNullOrEmpty(message) ? " " : message;
        _notifyIcon.BalloonTipIcon = icon switch
        {
            ToolTipIcon.Error => System.Windows.Forms.ToolTipIcon.Error,
            ToolTipIcon.Warning => System.Windows.Forms.ToolTipIcon.Warning,
            ToolTipIcon.Info => System.Windows.Forms.ToolTipIcon.Info,
            _ => System.Windows.Forms.ToolTipIcon.None
        };
        _notifyIcon.ShowBalloonTip(timeout);
    }

    public TrayTooltipWindowDisposableMessage ShowMessage(string message) => new TrayTooltipWindowDisposableMessage(message);

    public void Dispose()
    {
        _notifyIcon.Visible = false;
        _notifyIcon.Dispose();
        _menu.Dispose();
    }

    /// <summary>An icon and the tooltip that goes with it.</summary>
    public sealed class IconWithTooltip
    {
        public IconWithTooltip(Icon icon, string? tooltip = null)
        {
            Icon = icon;
            Tooltip = tooltip ?? string.Empty;
        }

        public Icon Icon { get; }

        public string Tooltip { get; }
    }
}
