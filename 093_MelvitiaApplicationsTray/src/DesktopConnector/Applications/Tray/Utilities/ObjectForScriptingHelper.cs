using System;
using System.Security.Permissions;

namespace DesktopConnector.Applications.Tray.Utilities
{
    // BIG NOTE: This is needed for us to call script on the web side.  Don't change this class; we can depend on our web page calling WebpageCallback for us.
    //
    // More info: https://msdn.microsoft.com/en-us/library/hh801217(v=vs.110).aspx, https://stackoverflow.com/questions/14614551/calling-javascript-function-from-c-sharp-with-a-string-parameter
    // The FullTrust permission demand is included because it is a security-critical type that is visible to COM.
    [System.Runtime.InteropServices.ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public class ObjectForScriptingHelper
    {
        private readonly Action<string> _callback;

        /// <summary>
        /// With no callback, calls from the page do nothing.
        /// </summary>
        public ObjectForScriptingHelper()
        {
        }
        
        public ObjectForScriptingHelper(Action<string> callback)
        {
            _callback = callback;
        }

        // NOTE: WebpageCallback of this class is called from our web page.
        // DO NOT remove this method. It will break the web functionality in this project.
        public void WebpageCallback(string id)
        {
            if (_callback == null)
            {
                return;
            }

            _callback(id);
        }
    }
}
