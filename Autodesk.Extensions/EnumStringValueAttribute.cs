using System;

namespace Autodesk.Extensions
{
    /// <summary>
    /// The text that stands for an enum member, read and written by <see cref="Enum{T}"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumStringValueAttribute : Attribute
    {
        public EnumStringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
