using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// One named property's value.
    /// </summary>
    public class PropertyValue
    {
        public string Value { get; set; } = "";

        public PropertyDataType DataType { get; set; }
    }
}
