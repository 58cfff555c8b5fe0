/*
 * Result with an integer progress value, printed as JSON through its ToString override.
 */
using System;

namespace Autodesk.Model.Results
{
    public class ProgressResult : Result {
        public int Progress;
        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
