/*
 * Wraps an add-in property definition with a current value kept as a string. SetValue normalizes
 * input by the definition's data type and rejects unparsable input, and a lock guards reads and
 * writes of the value. Equality and hashing use only the property Id.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.Common;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JALVIREX.Core
{
    public class ProviderProperty
    {
        private string _val;

        /// <summary>
        /// Guards _val; both the Value getter and SetValue take it.
        /// </summary>
        private object _lockObject = new object();

        internal ProviderProperty(IProviderProperty providerProperty, string value)
        {
            Property = providerProperty ?? throw new ArgumentNullException(nameof(providerProperty));
            // A value that fails to parse does not throw here; Value then stays null.
            SetValue(value);
        }

        public IProviderProperty Property { get; }
        internal SDK.Common.ProviderProperty CommonUtilsProperty { get; set; }

        public Guid Id => Property.Id;

        /// <summary>
        /// True only once CommonUtilsProperty has been assigned; the constructor leaves it null.
        /// </summary>
        internal bool IsCoreMgrProperty => CommonUtilsProperty != null;

        public string Name => Property.Name;

        public string Value
        {
            get
            {
                lock (_lockObject)
                {
                    return _val;
                }
            }
        }

        /// <summary>
        /// Set the value of the properties. Internal to SetProviderProperties does not allow updates from plugin
        /// </summary>
        /// <param name="newVal">Core Provider Property</param>
        /// <returns>true if able to set the value</returns>
        internal bool SetValue(string newVal)
        {
            bool isValueSet = true;

            string valueToPersist = null;
            // bool.TryParse ignores case and surrounding spaces, so " TRUE " is stored as "True";
            // "yes" or null is rejected and the old value kept.
            if (Property.DataType == PropertyDataType.Bool)
            {
                bool isValSet = false;
                if (bool.TryParse(newVal, out isValSet))
                {
                    valueToPersist = isValSet.ToString();
                }
                else
                {
                    isValueSet = false;
                }
            }
            else if (Property.DataType == PropertyDataType.Integer)
            {
                // Example: "007" is stored as "7"; "abc", null or a number beyond int range
                // returns false and leaves the old value.
                int isValSet = 0;
                if (int.TryParse(newVal, out isValSet))
                {
                    valueToPersist = isValSet.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    isValueSet = false;
                }
            }
            else // Assume string
            {
                // Any other data type stores the input unchanged, including null, and always
                // succeeds.
                valueToPersist = newVal;
            }

            if (isValueSet)
            {
                lock (_lockObject)
                {
                    _val = valueToPersist;
                }
            }

            return isValueSet;
        }

        /// <summary>
        /// Search for a Core Provider Property by Id
        /// </summary>
        /// <param name="coreProviderProps"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int IndexOf(List<ProviderProperty> coreProviderProps, Guid id)
        {
            // Returns -1 for a null or empty list or when no entry has the Id, else the first
            // matching index.
            int i = -1;
            if (coreProviderProps != null && coreProviderProps.Count > 0)
            {
                i = coreProviderProps.FindIndex(p => p.HasMatchingId(id));
            }
            return i;
        }

        /// <summary>
        /// Two properties with the same Id are equal even when their values differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ProviderProperty iObj))
            {
                return false;
            }
            return HasMatchingId(iObj.Id);
        }

        private bool HasMatchingId(Guid id)
        {
            return this.Id.Equals(id);
        }

        /// <summary>
        /// Hash from Id alone, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
