using System.Collections.Generic;
using System.ComponentModel;

namespace Melvitia.Applications.Tray
{
    internal static class PropertyChangedEventHandlerExtensions
    {
        /// <summary>
        /// Stores a new value in the field and raises the handler once for each named property; an
        /// equal value changes nothing and raises nothing. The result tells whether it changed.
        /// </summary>
        public static bool ChangeValueAndNotify<T>(this PropertyChangedEventHandler? handler, object sender, ref T field, T value,
            params string[] propertyNames)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            foreach (string propertyName in propertyNames)
            {
                handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
            }

            return true;
        }
    }
}
