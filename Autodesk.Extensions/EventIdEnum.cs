using System;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Reads the <see cref="EventIdAttribute"/> of an enum member. A member without one gives its
    /// numeric value and its name.
    /// </summary>
    public static class EventIdEnum<T>
        where T : struct, Enum
    {
        public static int GetId(T value) => Enum<T>.GetAttribute<EventIdAttribute>(value)?.Id ?? Convert.ToInt32(value);

        public static string GetName(T value) => Enum<T>.GetAttribute<EventIdAttribute>(value)?.Value ?? value.ToString();
    }
}
