/*
 * Holds one set of hydrologic surface properties: a curve number, antecedent wetness, runoff and
 * Manning's coefficients, two impervious-area percentages and a soil group from the nested enum.
 * Values reach the private fields only through the constructor and the property setters. Nothing
 * validates ranges, so a percentage of 150 or a curve number of 0 is stored as given. Equals and
 * GetHashCode read the same seven fields, so instances can serve as value keys.
 */
using System;
using System.Xml.Serialization;

namespace Autodesk.SOLLETRO.ZenroVia
{
    public class BelretecHydroProperties
    {
        public BelretecHydroProperties() { }

        /// <summary>
        /// The parameter order differs from the field order, so positional callers must follow this
        /// signature: wetness, curve number, runoff, Manning's, soil group, impervious, then
        /// unconnected impervious.
        /// </summary>
        public BelretecHydroProperties(double AntecedentWetnessConditions, uint CurveNumber,
                double RunoffCoefficient, double ManningsCoefficient, eHydrologicalSoilGroups kHSG,
                double ImperviousAreaPercent, double UnconnectedImperviousAreaPercent)
        {
            m_AntecedentWetnessConditions = AntecedentWetnessConditions;
            m_CurveNumber = CurveNumber;
            m_ImperviousAreaPercent = ImperviousAreaPercent;
            m_kHSG = kHSG;
            m_ManningsCoefficient = ManningsCoefficient;
            m_RunoffCoefficient = RunoffCoefficient;
            m_UnconnectedImperviousAreaPercent = UnconnectedImperviousAreaPercent;
        }

        public double AntecedentWetnessConditions
        {
            get
            {
                return m_AntecedentWetnessConditions;
            }

            set
            {
                m_AntecedentWetnessConditions = value;
            }
        }
        
        public uint CurveNumber
        {
            get
            {
                return m_CurveNumber;
            }

            set
            {
                m_CurveNumber = value;
            }
        }

        public double ImperviousAreaPercent
        {
            get
            {
                return m_ImperviousAreaPercent;
            }

            set
            {
                m_ImperviousAreaPercent = value;
            }
        }

        /// <summary>
        /// Exposed as SoilGroup, although its field and constructor parameter are named kHSG.
        /// </summary>
        public eHydrologicalSoilGroups SoilGroup
        {
            get
            {
                return m_kHSG;
            }

            set
            {
                m_kHSG = value;
            }
        }

        public double ManningsCoefficient
        {
            get
            {
                return m_ManningsCoefficient;
            }

            set
            {
                m_ManningsCoefficient = value;
            }
        }

        public double RunoffCoefficient
        {
            get
            {
                return m_RunoffCoefficient;
            }

            set
            {
                m_RunoffCoefficient = value;
            }
        }

        public double UnconnectedImperviousAreaPercent
        {
            get
            {
                return m_UnconnectedImperviousAreaPercent;
            }

            set
            {
                m_UnconnectedImperviousAreaPercent = value;
            }
        }

        /// <summary>
        /// Members take the default values 0 to 5. kNoHSG is 0, which is what a default-constructed
        /// object holds. kHSGCount is 5, the number of members before it, and serves as a count
        /// rather than as a group.
        /// </summary>
        public enum eHydrologicalSoilGroups
        {
            kNoHSG,	//	no hydrological soil group
            kA,		//	hydrological soil group A
            kB,		//	hydrological soil group B
            kC,		//	hydrological soil group C
            kD,		//	hydrological soil group D
            kHSGCount	//	number of hydrological soil groups
        };

        /// <summary>
        /// Compares every field by value, so no tolerance applies to the doubles. Null or an
        /// object of another type compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            BelretecHydroProperties comparedTo = obj as BelretecHydroProperties;

            // Doubles are compared with Equals rather than ==, so NaN matches NaN here, and 0.0
            // matches -0.0.
            return comparedTo != null && (m_AntecedentWetnessConditions.Equals(comparedTo.m_AntecedentWetnessConditions) &&
                    m_CurveNumber.Equals(comparedTo.m_CurveNumber) &&
                    m_ImperviousAreaPercent.Equals(comparedTo.m_ImperviousAreaPercent) &&
                    m_ManningsCoefficient.Equals(comparedTo.m_ManningsCoefficient) &&
                    m_RunoffCoefficient.Equals(comparedTo.m_RunoffCoefficient) &&
                    m_UnconnectedImperviousAreaPercent.Equals(comparedTo.m_UnconnectedImperviousAreaPercent) &&
                    m_kHSG.Equals(comparedTo.m_kHSG));
        }

        public override int GetHashCode()
        {
            // Adds the seven field hashes, so equal objects give equal sums. The enum contributes
            // its underlying value; for example, kC adds 3. The sum wraps silently in the default
            // unchecked context.
            return (m_AntecedentWetnessConditions.GetHashCode() + m_CurveNumber.GetHashCode() +
                         m_ImperviousAreaPercent.GetHashCode() + m_ManningsCoefficient.GetHashCode() +
                         m_RunoffCoefficient.GetHashCode() + m_UnconnectedImperviousAreaPercent.GetHashCode() +
                         m_kHSG.GetHashCode());
        }

        #region Members
        /// <summary>
        /// These fields are the single store behind every property. Nothing caches derived values,
        /// so a setter change shows at once in Equals and GetHashCode, which matters while an
        /// instance sits in a hash set.
        /// </summary>
        private double m_AntecedentWetnessConditions;
        private uint m_CurveNumber;
        private double m_ImperviousAreaPercent;
        private eHydrologicalSoilGroups m_kHSG;
        private double m_ManningsCoefficient;
        private double m_RunoffCoefficient;
        private double m_UnconnectedImperviousAreaPercent;
        #endregion
    }
}
