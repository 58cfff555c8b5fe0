/*
 * Holds the time-zone gate shared by every FilePropertyUtils part, plus a message box that closes
 * itself. The static constructor runs AreDateTimeChecksValid once, before the class is first used.
 * It compares the local time zone's rules with those of the zone the baselines were recorded in.
 * On a mismatch it shows a notice that auto-dismisses after about five seconds and leaves
 * _areDateTimeChecksValid false, which makes CompareFileProperty skip DateTime value checks.
 */
using System;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Service.Contracts;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using JALVIREX.Common.Utils;
using SdkUt = JALVIREX.SDK.UnitTest.NetStandard;

namespace JALVIREX.SDK.UnitTest
{
    #region Private Class

    /// <summary>
    /// Shows a modal message box that a one-shot timer closes. When the timer fires, it finds the
    /// dialog window by class "#32770" and by caption, then sends it WM_CLOSE.
    /// </summary>
    internal sealed class AutoClosingMessageBox
    {
        private const int WM_CLOSE = 0x0010;
        private readonly System.Threading.Timer _timeoutTimer;
        private readonly string _caption;
        private System.Windows.Forms.DialogResult _result;
        private readonly System.Windows.Forms.DialogResult _timerResult;

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        private AutoClosingMessageBox(string text, string caption, int timeout, System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.DialogResult timerResult = System.Windows.Forms.DialogResult.None)
        {
            _caption = caption;
            // A period of Infinite means the timer fires once. It is started before Show so that
            // the countdown runs while the modal call blocks.
            _timeoutTimer = new System.Threading.Timer(OnTimerElapsed, null, timeout, System.Threading.Timeout.Infinite);
            _timerResult = timerResult;
            // Disposing the timer once Show returns stops it when the box was closed before the
            // timeout.
            using (_timeoutTimer)
            {
                _result = System.Windows.Forms.MessageBox.Show(text, caption, buttons);
            }
        }
        public static System.Windows.Forms.DialogResult Show(string text, string caption, int timeout, System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.DialogResult timerResult = System.Windows.Forms.DialogResult.None)
        {
            return new AutoClosingMessageBox(text, caption, timeout, buttons, timerResult)._result;
        }
        private void OnTimerElapsed(object state)
        {
            // If no window with this class and caption is found, for example because the box has
            // already closed, no message is sent.
            IntPtr mbWnd = FindWindow("#32770", _caption);
            if (mbWnd != IntPtr.Zero)

                SendMessage(mbWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            _timeoutTimer.Dispose();
            _result = _timerResult;
        }


    }
    #endregion




    /// <summary>
    /// Defines the FilePropertyUtils
    /// </summary>
    public static partial class FilePropertyUtils
    {
        /// <summary>
        /// This is a Windows time zone ID. FindSystemTimeZoneById throws if the ID is not present
        /// on the machine.
        /// </summary>
        const string _baselineTimeZoneId = "Singapore Standard Time";
        static readonly bool _areDateTimeChecksValid;

        #region Public Properties

        static FilePropertyUtils()
        {
            _areDateTimeChecksValid = AreDateTimeChecksValid();
        }

        static bool AreDateTimeChecksValid()
        {
            var baselineTimeZone = TimeZoneInfo.FindSystemTimeZoneById(_baselineTimeZoneId) ;
            var localTimeZone = TimeZoneInfo.Local;
            // HasSameRules compares the base offset and the adjustment rules, not the names, so
            // any zone with identical rules also passes.
            bool result = baselineTimeZone.HasSameRules(localTimeZone);

            if (!result)
            {
                ShowDeveloperErrorOrAssert($"Running property tests in a timezone different than where the test baselines were recorded.\nCurrent Time Zone: {localTimeZone.DisplayName}\nIgnoring date comparisons\n");
            }

            return result;
        }

        /// <summary>
        /// Shows the message for 5000 ms. An InvalidOperationException, such as when the process
        /// cannot show a modal dialog, is swallowed so that the static constructor still finishes.
        /// </summary>
        static void ShowDeveloperErrorOrAssert(string message)
        {
            try
            {
                AutoClosingMessageBox.Show(message, "Unit Test (This message box will auto-dismiss)", 5000);
                return;
            }
            catch (InvalidOperationException)
            {
                
            }
            
        }

        #endregion
    }
}
