/*
 * Holds three unsigned condition values and compares them by value. The constructor or the setters
 * fill the three private fields, and Equals and GetHashCode both read those same fields, so
 * instances with equal values match as dictionary or set keys. Nothing checks ranges, and the
 * parameterless constructor leaves all three at zero.
 */
using System;
using System.Xml.Serialization;

namespace Autodesk.SOLLETRO.ZenroVia
{
    public class BelretecAntecedentWetnessConditionAdjustment
    {
        #region Constructors
        public BelretecAntecedentWetnessConditionAdjustment() { }

        public BelretecAntecedentWetnessConditionAdjustment(uint Condition1, uint Condition2, uint Condition3)
        {
            m_Condition1 = Condition1;
            m_Condition2 = Condition2;
            m_Condition3 = Condition3;
        }
        #endregion

        #region Properties
        public uint Condition1
        {
            get
            {
                return m_Condition1;
            }

            set
            {
                m_Condition1 = value;
            }
        }

        public uint Condition2
        {
            get
            {
                return m_Condition2;
            }

            set
            {
                m_Condition2 = value;
            }
        }

        public uint Condition3
        {
            get
            {
                return m_Condition3;
            }

            set
            {
                m_Condition3 = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Null or an object of another type compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            BelretecAntecedentWetnessConditionAdjustment comparedTo = obj as BelretecAntecedentWetnessConditionAdjustment;
            // Compares the three fields pairwise, so position matters: (1, 2, 3) and (3, 2, 1) are
            // unequal.
            return comparedTo != null && (m_Condition1.Equals(comparedTo.m_Condition1) &&
                    m_Condition2.Equals(comparedTo.m_Condition2) &&
                    m_Condition3.Equals(comparedTo.m_Condition3));
        }

        public override int GetHashCode()
        {
            // Sums the three field hashes, so permuted values such as (1, 2, 3) and (3, 2, 1)
            // share a hash while Equals still tells them apart. The sum wraps in the default
            // unchecked context.
            return (m_Condition1.GetHashCode() + m_Condition2.GetHashCode() +
                         m_Condition3.GetHashCode());
        }
        #endregion

        #region Members
        /// <summary>
        /// These fields are the only state the properties, Equals and GetHashCode use.
        /// </summary>
        private uint m_Condition1;
        private uint m_Condition2;
        private uint m_Condition3;
        #endregion
    }
}
