using System.Globalization;
using System.Runtime.InteropServices;
namespace Melvitia.Applications.Tray.UniversalDataAccess.Bridges
{
    /// <summary>
    /// ClassInterfaceType.None with ComVisible means script reaches only the members of
    /// IJavascriptHost. Any method added here must also be declared on that interface before page
    /// script can call it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class JavascriptHost : IJavascriptHost
    {
        public JavascriptHost()
        {
        }
        public delegate void CloseHandler();
        public delegate void ReadyHandler();

        /// <summary>
        /// Both events fire on whatever thread script calls in on. When no handler is attached,
        /// Close and Ready do nothing and raise no error.
        /// </summary>
        public event CloseHandler? OnClose;
        public event ReadyHandler? OnReady;

        #region Implementation of IJavascriptHost

        /// <summary>
        /// Used from the legacy javascript integration to close the plugin/UDA
        /// </summary>
        public void Close()
        {
            OnClose?.Invoke();
        }

        /// <summary>
        /// Signals that the javascript side is ready.
        /// </summary>
        public void Ready()
        {
            OnReady?.Invoke();
        }

        /// <summary>
        /// Returns the current UI culture formatted as an IETF BCP 47 language tag
        /// (e.g. <c>en-US</c>) that the JavaScript side passes to
        /// <c>Intl.NumberFormat(locale)</c>.
        /// </summary>
        /// <remarks>
        /// Invariant-culture hosts (where <c>Name</c> is empty) fall back to
        /// <c>en-US</c>.
        /// </remarks>
        public string GetLocale()
        {
            // The invariant culture has an empty Name, which Intl.NumberFormat would not accept as
            // a tag. That case maps to en-US, and any named culture such as de-DE passes through
            // unchanged.
            var tag = CultureInfo.CurrentUICulture.Name;
            return string.IsNullOrEmpty(tag) ? "en-US" : tag;
        }

        #endregion
    }
}
