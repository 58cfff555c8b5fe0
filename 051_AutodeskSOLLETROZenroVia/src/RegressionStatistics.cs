/*
 * Holds the results of a least-squares fit. SimpleLinearRegression writes all ten values, and
 * ComputeY reads only Coefficient and Constant to produce Y for each X.
 */
namespace Autodesk.SOLLETRO.ZenroVia
{
    public class RegressionStatistics
    {
        /// <summary>
        /// Every value starts at zero, so an unfilled object describes the flat line y = 0.
        /// </summary>
        public RegressionStatistics()
        {
            m_AveX = 0.0;
            m_AveY = 0.0;
            m_SumSquaresTotal = 0.0;
            m_SumSquaresError = 0.0;
            m_SumSquaresRegression = 0.0;
            m_Coefficient = 0.0;
            m_Constant = 0.0;
            m_R_Squared = 0.0;
            m_R = 0.0;
            m_StandardError = 0.0;
        }

        public double AveX
        {
            get
            {
                return m_AveX;
            }
            set
            {
                m_AveX = value;
            }
        }

        public double AveY
        {
            get
            {
                return m_AveY;
            }
            set
            {
                m_AveY = value;
            }
        }

        /// <summary>
        /// This is the sum of squared deviations of Y from AveY. SumSquaresRegression is stored as
        /// this total minus SumSquaresError.
        /// </summary>
        public double SumSquaresTotal
        {
            get
            {
                return m_SumSquaresTotal;
            }
            set
            {
                m_SumSquaresTotal = value;
            }
        }

        public double SumSquaresError
        {
            get
            {
                return m_SumSquaresError;
            }
            set
            {
                m_SumSquaresError = value;
            }
        }

        public double SumSquaresRegression
        {
            get
            {
                return m_SumSquaresRegression;
            }
            set
            {
                m_SumSquaresRegression = value;
            }
        }

        /// <summary>
        /// Coefficient is the slope, sum((x−x̄)(y−ȳ)) / sum((x−x̄)²). For the points (1,2), (2,4),
        /// (3,6) that is 4 / 2 = 2.
        /// </summary>
        public double Coefficient
        {
            get
            {
                return m_Coefficient;
            }
            set
            {
                m_Coefficient = value;
            }
        }

        /// <summary>
        /// Constant is AveY minus Coefficient times AveX, so the line passes through the mean
        /// point; in the example, 4 − 2·2 = 0.
        /// </summary>
        public double Constant
        {
            get
            {
                return m_Constant;
            }
            set
            {
                m_Constant = value;
            }
        }

        /// <summary>
        /// R_Squared is SumSquaresRegression divided by SumSquaresTotal, so it is NaN when every Y
        /// is equal and the total is zero.
        /// </summary>
        public double R_Squared
        {
            get
            {
                return m_R_Squared;
            }
            set
            {
                m_R_Squared = value;
            }
        }

        /// <summary>
        /// R takes the sign of Coefficient, and a zero slope also gives a negative sign.
        /// </summary>
        public double R
        {
            get
            {
                return m_R;
            }
            set
            {
                m_R = value;
            }
        }

        /// <summary>
        /// StandardError divides SumSquaresError by the point count minus 2, so two points give
        /// 0/0, which is NaN.
        /// </summary>
        public double StandardError
        {
            get
            {
                return m_StandardError;
            }
            set
            {
                m_StandardError = value;
            }
        }

        private double m_AveX;
        private double m_AveY;
        private double m_SumSquaresTotal;
        private double m_SumSquaresError;
        private double m_SumSquaresRegression;
        private double m_Coefficient;
        private double m_Constant;
        private double m_R_Squared;
        private double m_R;
        private double m_StandardError;
    };
}
