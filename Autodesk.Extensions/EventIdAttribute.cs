using System;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Gives an enum member a logging event id and name; read by <see cref="EventIdEnum{T}"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class EventIdAttribute : EnumStringValueAttribute
    {
        protected EventIdAttribute(int id, string value)
            : base(value)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
