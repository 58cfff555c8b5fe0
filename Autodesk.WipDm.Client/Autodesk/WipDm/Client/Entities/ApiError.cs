using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// An error the service reports for one operation.
    /// </summary>
    public class ApiError
    {
        public string ErrorCode { get; set; }

        public string Message { get; set; }
    }
}
