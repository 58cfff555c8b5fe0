using System;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Argument checks. Each returns the checked value so it can be used inline, and throws when the
    /// rule does not hold. <see cref="CheckExtensions"/> offers the same checks as extension methods.
    /// </summary>
    public static class Check
    {
        public static T IsNotNull<T>(T value, string name = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name ?? "value");
            }

            return value;
        }

        public static string IsNotNullOrWhitespace(string value, string name = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name ?? "value");
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Value must not be empty or white space.", name ?? "value");
            }

            return value;
        }

        public static bool IsTrue(bool value, string name = null)
        {
            if (!value)
            {
                throw new ArgumentException("Condition must be true.", name ?? "value");
            }

            return value;
        }

        public static bool IsFalse(bool value, string name = null)
        {
            if (value)
            {
                throw new ArgumentException("Condition must be false.", name ?? "value");
            }

            return value;
        }

        public static int IsPositive(int value, string name = null)
        {
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException(name ?? "value", value, "Value must be positive.");
            }

            return value;
        }

        public static long IsPositive(long value, string name = null)
        {
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException(name ?? "value", value, "Value must be positive.");
            }

            return value;
        }

        public static double IsPositive(double value, string name = null)
        {
            if (!(value > 0))
            {
                throw new ArgumentOutOfRangeException(name ?? "value", value, "Value must be positive.");
            }

            return value;
        }

        public static int IsPositiveOrZero(int value, string name = null)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(name ?? "value", value, "Value must not be negative.");
            }

            return value;
        }

        public static long IsPositiveOrZero(long value, string name = null)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(name ?? "value", value, "Value must not be negative.");
            }

            return value;
        }

        public static double IsPositiveOrZero(double value, string name = null)
        {
            if (!(value >= 0))
            {
                throw new ArgumentOutOfRangeException(name ?? "value", value, "Value must not be negative.");
            }

            return value;
        }

        /// <summary>
        /// Throws unless <paramref name="actual"/> equals <paramref name="expected"/>; returns the actual value.
        /// </summary>
        public static T IsEqual<T>(T expected, T actual, string name = null)
        {
            if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(expected, actual))
            {
                throw new ArgumentException($"Expected '{expected}' but was '{actual}'.", name ?? "value");
            }

            return actual;
        }

        /// <summary>
        /// Throws when <paramref name="value"/> equals <paramref name="notExpected"/>; returns the value.
        /// </summary>
        public static T IsNotEqual<T>(T value, T notExpected, string name = null)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, notExpected))
            {
                throw new ArgumentException($"Value must not be '{notExpected}'.", name ?? "value");
            }

            return value;
        }
    }
}
