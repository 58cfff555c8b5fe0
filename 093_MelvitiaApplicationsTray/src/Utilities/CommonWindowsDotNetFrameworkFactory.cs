using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Desktop notifications as a notification-area balloon (Windows Forms): the first text is the
    /// title, the others and the attribution the body.
    /// </summary>
    internal sealed class CommonWindowsDotNetFrameworkFactory : ICommonWindowsDotNetFrameworkFactory
    {
        private const int BalloonTimeoutMilliseconds = 5000;

        public IToastContentBuilder CreateToastContentBuilder() => new BalloonContentBuilder();

        private sealed class BalloonContentBuilder : IToastContentBuilder
        {
            private readonly List<string> _texts = new();
            private string? _attribution;

            public IToastContentBuilder AddText(string text)
            {
                _texts.Add(text);
                return this;
            }

            public IToastContentBuilder AddAttributionText(string text)
            {
                _attribution = text;
                return this;
            }

            public void Show()
            {
                var body = _texts.Skip(1).ToList();
                if (!string.IsNullOrEmpty(_attribution))
                {
                    body.Add(_attribution!);
                }

                var notifyIcon = new NotifyIcon { Icon = ProductIcon.Get(), Visible = true };
                notifyIcon.BalloonTipClosed += (_, _) => notifyIcon.Dispose();
                notifyIcon.BalloonTipClicked += (_, _) => notifyIcon.Dispose();
                notifyIcon.ShowBalloonTip(BalloonTimeoutMilliseconds, _texts.FirstOrDefault() ?? string.Empty,
                    string.Join("\n", body), ToolTipIcon.None);
            }
        }
    }
}
