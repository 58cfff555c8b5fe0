/*
 * Stores one X, Y pair plus an optional estimated Y for regression results. As a struct it is
 * copied on assignment, so code holding it in a list must read an element, change the copy and
 * write it back, as SimpleLinearRegression does.
 */
using System;

namespace Autodesk.SOLLETRO.ZenroVia
{
    public struct DataPoint
    {
        public DataPoint(double X, double Y)
        {
            m_X = X;
            m_Y = Y;
            m_bIsEstimated = false;
            m_EstimatedY = 0.0;
        }

        public double X
        {
            get 
            {
                return m_X; 
            }
            set
            {
                m_X = value;
            }
        }

        public double Y
        {
            get
            {
                return m_Y;
            }
            set
            {
                m_Y = value;
            }
        }

        public double EstimatedY
        {
            get
            {
                return m_EstimatedY;
            }
            // Setting EstimatedY also marks the point as estimated. The constructor leaves it
            // unestimated with EstimatedY at 0.
            set
            {
                m_EstimatedY = value;
                m_bIsEstimated = true;
            }
        }

        public bool IsEstimated
        {
            get
            {
                return m_bIsEstimated;
            }
        }

        public override string ToString()
        {
            // Prints only X and Y; the estimate is left out.
            return String.Format("{0}, {1}", m_X, m_Y);
        }

        private Double m_X;
        private Double m_Y;
        private bool m_bIsEstimated;
        private double m_EstimatedY;
    };
}
