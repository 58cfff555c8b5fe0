/*
 * Represents a Windows property key as a format GUID plus an integer property id. A key can be
 * built directly, from a 20-byte buffer, or by parsing a string through the native
 * PSPropertyKeyFromString call. Equality, hashing and the == and != operators all compare both
 * parts. The canonical name, display formatting and value coercion are delegated to the
 * PropertyDescription looked up on each access, with fallbacks when none is found.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public struct PropertyKey : IEquatable<PropertyKey>
    {
        /// <summary>
        /// Empty GUID with id 0 is the exact pair IsNull tests for, so default(PropertyKey) also
        /// counts as null.
        /// </summary>
        public static readonly PropertyKey Null = new PropertyKey(Guid.Empty, 0);
        public static readonly Guid PSGUID_FOLDER_COLUMNID = new Guid("9e5e05ac-1936-4a75-94f7-4704b8b01923");

        public const int PID_FIRST_USABLE = 2;
        public const int FirstUsableId = PID_FIRST_USABLE;

        /// <summary>
        /// Returns an HRESULT and fills pkey in place, so this struct's field order (Guid, then
        /// int) must match the native PROPERTYKEY layout.
        /// </summary>
        [DllImport("propsys.dll", EntryPoint = "PSPropertyKeyFromString", CharSet = CharSet.Unicode)]
        static extern int PSPropertyKeyFromString(string pszString, ref PropertyKey pkey);

        readonly Guid _formatId;
        /// <summary>
        /// GUID portion of PROPERTY_KEY.
        /// </summary>
        public Guid FormatId { get { return _formatId; } }

        readonly int _propertyId;
        /// <summary>
        /// Property ID portion of PROPERTY_KEY.
        /// </summary>
        public int Id { get { return _propertyId; } }

        public bool IsNull { get { return FormatId == Guid.Empty && Id == 0; } }

        /// <summary>
        /// Constructor for a structure that identifies a file property.
        /// </summary>
        /// <param name="formatId">Unique GUID that identifies a group of related properties.</param>
        /// <param name="id">Property identifier (PID).</param>
        public PropertyKey(Guid formatId, int id)
        {
            _formatId = formatId;
            _propertyId = id;
        }

        /// <summary>
        /// Construct PropertyKey structure from binary 20-byte array.
        /// </summary>
        public PropertyKey(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Length != 20)
                throw new ArgumentException(null, "data");

            // The first 16 bytes become the GUID and bytes 16 to 19 the id, which BitConverter
            // reads in machine byte order.
            _formatId = new Guid(data.Take(16).ToArray());
            _propertyId = BitConverter.ToInt32(data, 16);
        }

        public static PropertyKey? FromString(string value, bool throwOnError = true)
        {
            if (value == null)
                return null;

            PropertyKey key = default(PropertyKey);
            // Any nonzero result, not only negative error codes, is handled as a failure below.
            int hr = PSPropertyKeyFromString(value, ref key);
            if (hr != 0)
            {
                // With throwOnError false a parse failure returns null, the same result as a null
                // input.
                if (throwOnError)
                    throw new Win32Exception(hr);
                return null;
            }

            return key;
        }

        public string CanonicalName
        {
            get {
                var d = Description;
                return d == null ? null : d.CanonicalName;
            }
        }

        public PropertyDescription Description
        {
            // Looked up anew on every access, so each of CanonicalName, FormatForDisplay and
            // TryCoerceToCanonicalValue does its own lookup.
            get { return PropertySystem.GetPropertyDescription(this, false); }
        }

        public override int GetHashCode()
        {
            // XORs the GUID hash with the id, so id 0 leaves the GUID hash unchanged.
            return this.FormatId.GetHashCode() ^ this.Id;
        }

        public bool Equals(PropertyKey other)
        {
            // Boxes this and defers to Equals(object), so both overloads share one comparison.
            return other.Equals((object)this);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is PropertyKey))
                return false;

            PropertyKey key2 = (PropertyKey)obj;
            return key2.FormatId.Equals(this.FormatId) && key2.Id == this.Id;
        }

        public string FormatForDisplay(object value, PROPDESC_FORMAT_FLAGS flags)
        {
            var d = Description;
            // Without a description the value goes through string.Format, so a null value gives an
            // empty string.
            return d == null ? string.Format("{0}", value) : d.FormatForDisplay(value, flags);
        }

        public bool TryCoerceToCanonicalValue(object value, out object canonicalValue)
        {
            var d = Description;
            if (d == null) {
                canonicalValue = null;
                return false;
            }
            return d.TryCoerceToCanonicalValue(value, out canonicalValue);
        }

        public static bool operator ==(PropertyKey key1, PropertyKey key2)
        {
            return key1.Equals(key2);
        }

        public static bool operator !=(PropertyKey key1, PropertyKey key2)
        {
            return !key1.Equals(key2);
        }

        public string ToValueString()
        {
            // The "B" format wraps the GUID in braces, so id 2 gives "{guid} 2".
            return FormatId.ToString("B") + " " + Id.ToString();
        }

        public override string ToString()
        {
            return ToValueString();
        }
    }
}
