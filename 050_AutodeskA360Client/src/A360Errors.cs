using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.A360.Client
{
    /// <summary>
    ///     The annoyingly nonstandard error model.
    /// </summary>
    [Serializable]
    public class A360Errors
    {
        /// <summary>
        /// List of errors returned by the API.
        /// </summary>
        [JsonProperty("errors")]
        public List<A360Error> Errors { get; set; }
    }
}
