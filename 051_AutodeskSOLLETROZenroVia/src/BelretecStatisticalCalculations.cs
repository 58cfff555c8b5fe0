using System;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.SOLLETRO.ZenroVia;

namespace Autodesk.SOLLETRO.ZenroVia
{
    /// <summary>
    /// Least squares line fitting, with optional base-10 log transforms of X and Y.
    /// </summary>
    public class BelretecStatisticalCalculations
    {
        public BelretecStatisticalCalculations()
        {
        }

        /*
        Computes the linear regression of Y = coefficient * X + constant 
        where X represents the independent variable and Y represents the dependent variable.
        The data is presumed to be linear, and the regression is simply a least squares fit. 
        Data is placed in the stats object, which contains all the standard statistics that are needed.
        
        (Note that the stats object doesn't know anything about what the data represents.)
        The stats object may later be used to calculate Y for a given X value.
        Returns true if successful or false otherwise.
        */

        public static bool SimpleLinearRegression(ref List<DataPoint> DataPoints, ref RegressionStatistics Stats)
        {
            // On success the list is also updated: every point gets its EstimatedY. An empty list
            // returns false, after the assertion fires.
            bool bRetVal = false;

            int size = DataPoints.Count;
            Trace.Assert(size > 0, "DataPoints is empty!");
            if (size > 0)
            {
                double sumX = 0.0;
                double sumY = 0.0;

                for (int i = 0; i < size; ++i)
                {
                    sumX = sumX + DataPoints[i].X;
                    sumY = sumY + DataPoints[i].Y;
                }

                Stats.AveX = sumX / size;
                Stats.AveY = sumY / size;

                // Compute the linear regression coefficients.

                double sumOrthogonal = 0.0;
                double sumCross = 0.0;
                double sumSqrX = 0.0;

                Stats.SumSquaresTotal = 0.0;

                for (int i = 0; i < size; ++i)
                {
                    double diffX = DataPoints[i].X - Stats.AveX;
                    sumSqrX = sumSqrX + Math.Pow(diffX, 2.0);

                    double diffY = DataPoints[i].Y - Stats.AveY;
                    sumOrthogonal = sumOrthogonal + diffY;

                    Stats.SumSquaresTotal = Stats.SumSquaresTotal +
                        Math.Pow(DataPoints[i].Y - Stats.AveY, 2.0);

                    sumCross = sumCross + diffX * diffY;
                }

                // All X values equal makes sumSqrX zero, so the coefficient becomes infinite or
                // NaN. The method still returns true.
                Stats.Coefficient = sumCross / sumSqrX;
                Stats.Constant = Stats.AveY - (Stats.Coefficient * Stats.AveX);

                Stats.SumSquaresError = 0.0;
                for (int i = 0; i < size; ++i)
                {
                    // DataPoint is a struct, so the copy must be written back or the estimate is
                    // lost.
                    DataPoint oPt = DataPoints[i];
                    oPt.EstimatedY = Stats.Constant + Stats.Coefficient * DataPoints[i].X;
                    DataPoints[i] = oPt;

                    Stats.SumSquaresError = Stats.SumSquaresError +
                        Math.Pow(DataPoints[i].Y - DataPoints[i].EstimatedY, 2.0);
                }

                Stats.SumSquaresRegression = Stats.SumSquaresTotal - Stats.SumSquaresError;
                // All Y values equal makes SumSquaresTotal zero, so R_Squared becomes NaN.
                Stats.R_Squared = Stats.SumSquaresRegression / Stats.SumSquaresTotal;

                double dverysmall = 1.0;
                if (Stats.Coefficient <= 0)
                    dverysmall = -1.0;

                Stats.R = dverysmall * Math.Sqrt(Stats.R_Squared);
                Stats.StandardError = Math.Sqrt(Stats.SumSquaresError / (size - 2));

                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Replaces X and/or Y in place with their base-10 logs. Zero gives negative infinity and
        /// negative values give NaN, so callers must pass positive data on log axes. The estimated
        /// flag and value are dropped because new points are built.
        /// </summary>
        public static void Transform(ref List<DataPoint> DataPoints, eTransformationType kTransformationTypeX, eTransformationType kTransformationTypeY)
        {
            int size = DataPoints.Count;
            Trace.Assert(size > 0, "DataPoints is empty!");
            for (int i = 0; i < size; ++i)
            {
                if (kTransformationTypeX == eTransformationType.kLog)
                {
                    double dTx = Math.Log10(DataPoints[i].X);
                    DataPoints[i] = new DataPoint(dTx, DataPoints[i].Y);
                }

                if (kTransformationTypeY == eTransformationType.kLog)
                {
                    double dTy = Math.Log10(DataPoints[i].Y);
                    DataPoints[i] = new DataPoint(DataPoints[i].X, dTy);
                }
            }
        }

        /// <summary>
        /// Predicts Y for each X in the list, overwriting the list. X is log-transformed first when
        /// the fit was done on log X, and the result is taken back out of log space. Example: with
        /// Coefficient 2, Constant 1 and log Y, X = 1 gives 10^3 = 1000. Returns false only for an
        /// empty list.
        /// </summary>
        public static bool ComputeY(RegressionStatistics Stats,  ref List<DataPoint> DataPoints,
                    eTransformationType kTransformationTypeX, eTransformationType kTransformationTypeY)
        {
            bool bRetVal = false;

            // Only X is transformed, because the Y values are replaced by predictions.
            Transform(ref DataPoints, kTransformationTypeX,
                        eTransformationType.kNoTransformation);

            int size = DataPoints.Count;
            Trace.Assert(size > 0, "DataPoints is empty!");

            // This is the coefficient from the regression and the transformed X value
            double coef = Stats.Coefficient;
            double cnst = Stats.Constant;

            for (int i = 0; i < size; ++i)
            {
                double rval = coef * DataPoints[i].X + cnst;
                if (kTransformationTypeY == eTransformationType.kLog)
                {
                    rval = Math.Pow(10, rval);
                }

                // Restores the caller's original X after it was log-transformed above.
                double tx = DataPoints[i].X;
                if (kTransformationTypeX == eTransformationType.kLog)
                {
                    tx = Math.Pow(10, tx);
                }

                DataPoints[i] = new DataPoint(tx, rval);

                bRetVal = true;
            }

            return bRetVal;
        }

        public enum eTransformationType
        {
            kNoTransformation,	//	no transformation
            kLog				//	logarithmic base 10 transformation
        };

    }
}
