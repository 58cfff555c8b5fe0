using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Core.Extensions
{
    /// <summary>
    /// The <c>CurrencyExtensions</c> class - contains set of helper methods to work with currencies.
    /// </summary>
    public class CurrencyExtensions
    {
        /// <summary>
        /// Returns array of converted types from IEnumerable. 
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public static T[] ToArray<T>(IEnumerable<T> item)
        {
            // A null item gives an empty array, never null.
            return item != null ? item.ToArray() : new List<T>().ToArray();
        }

        /// <summary>
        /// Null input gives an empty array; the creator is called once for each element.
        /// </summary>
        public static T2[] ToArray<T1, T2>(IEnumerable<T1> item, Func<T1, T2> creator)
        {
            return item != null ? item.Select(x => creator(x)).ToArray() : new List<T2>().ToArray();
        }

        /// <summary>
        /// Returns byte[] from Guid. 
        /// </summary>
        /// <param name="id">The Guid.</param>
        /// <returns></returns>
        public static byte[] ToArray(Guid? id)
        {
            // Null maps to the 16 bytes of Guid.Empty, so a round trip through ToGuid turns null
            // into Guid.Empty. ToNullableGuid gives back null only for a null array.
            return id == null ? Guid.Empty.ToByteArray() : id.Value.ToByteArray();
        }

        /// <summary>
        /// Returns Guid from byte[]. 
        /// </summary>
        /// <param name="bytes">Array of bytes.</param>
        /// <returns></returns>
        public static Guid ToGuid(byte[] bytes)
        {
            // The Guid constructor needs exactly 16 bytes and throws ArgumentException otherwise.
            return bytes == null ? Guid.Empty : new Guid(bytes);
        }

        /// <summary>
        /// Returns Guid from byte[]. 
        /// </summary>
        /// <param name="bytes">Array of bytes.</param>
        /// <returns></returns>
        public static Guid? ToNullableGuid(byte[] bytes)
        {
            return bytes == null ? (Guid?)null : new Guid(bytes);
        }

        /// <summary>
        /// Converts a TimeSpan? object to the number of ticks that represent the time interval.
        /// </summary>
        /// <param name="ts">The ts.</param>
        /// <returns></returns>
        public static long ToTicks(TimeSpan? ts)
        {
            // Null maps to zero ticks, so null and TimeSpan.Zero cannot be told apart.
            return ts == null ? 0 : ts.Value.Ticks;
        }


        public static string ToString(Exception exception, bool includeCallStack = true)
        {
            return ProcessedExceptionMessage(exception, includeCallStack);
        }

        #region Private Methods

        private static string ProcessedExceptionMessage(Exception ex, bool includeCallStack = true)
        {
            string exceptionMessage = string.Empty;

            if (ex != null)
            {
                exceptionMessage = ex.Message;
                // With a call stack, only a ProviderException appends its inner exception, in full
                // through ToString. Any other exception returns its full ToString text.
                if (includeCallStack == true)
                {
                    // Should be a part of exception mesage
                    if (ex is ProviderException && ex.InnerException != null)
                    {
                        exceptionMessage += Environment.NewLine + ex.InnerException.ToString();
                        return exceptionMessage;
                    }
                    exceptionMessage = ex.ToString();
                }
                else
                {
                    // Construct InnerException messages for generic exceptions
                    while (ex.InnerException != null)
                    {
                        exceptionMessage += Environment.NewLine + ex.InnerException.Message;
                        ex = ex.InnerException;
                    }

                }
            }

            return exceptionMessage;
        }

        #endregion
    }
}
