/*
 * Defines an expected exception whose source is always "Common" and whose reason text is the enum
 * member's name, so Reason.Duplicate passes "Duplicate" to the base constructor.
 */
using System;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    public class CommonExpectedException: ExpectedException
    {
        private const string CommonSource = "Common";

        public enum Reason
        {
            Unknown = 0,
            Duplicate,
        }

        public CommonExpectedException(Reason reason, string message, Exception innerException)
            : base(
                  CommonSource,
                  reason.ToString(),
                  message,
                  innerException)
        { }
    }
}
