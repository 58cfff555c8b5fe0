using System;
using callback.ShellBoost.Core.WindowsShell;

#pragma warning disable CS0618 // Type or member is obsolete

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Contains the content of a web file.
    /// </summary>
    public class WebFileShellContent : StreamShellContent
    {
        /// <summary>
        /// The web request opens during construction, so network errors surface here. Pass length,
        /// since Length otherwise relies on the response stream's own length.
        /// </summary>
        public WebFileShellContent(string url, long? length = null) :
#pragma warning disable SYSLIB0014 // Type or member is obsolete
            base(new System.Net.WebClient().OpenRead(url), length)
#pragma warning restore SYSLIB0014 // Type or member is obsolete
        {
        }
    }
}
