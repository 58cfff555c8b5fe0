/*
 * Computes gutter flow quantities for a given spread through SupportFunction. It takes widths,
 * slopes and a Manning's n, checks them against a small tolerance, and returns its results through
 * ref parameters plus a success flag. Its fixed factors come from the private methods C1 onward,
 * so every formula that uses a factor shares the same value.
 */
using System;

namespace Autodesk.SOLLETRO.ZenroVia
{
    public static class CurbAndGutterInletCalculations
    {
        /// <summary>
        /// Returns true only when every guard passes. T, W, S, Sx, Sw, SXX and ManningsN are
        /// inputs, WW and Q are both read and written, and Velocity, F, DepthOfFlow and Eo are set
        /// only on success. Emsg is written only on failure, so an older message survives a
        /// successful call.
        /// </summary>
        public static bool SupportFunction(
                double T, double W, double S, double Sx, double Sw, double SXX,
                double ManningsN,
                ref double WW, ref double Q, ref double Velocity, ref double F,
                ref double DepthOfFlow, ref double Eo, ref string Emsg)
        {
            bool bRetVal = false;
            double A = 0.0, /* cross sectional area m^2 */
                   G = 0.0,
                   L = 0.0, /* GUTTER SECTION  LENGTH */
                   X = 0.0;

            // When the spread T is narrower than W, WW becomes T and X becomes zero. Otherwise WW
            // keeps the value the caller passed in.
            if (T < W) WW = T; /* WW is the overflow width, outside W */
            X = T - WW; /* X is the actual width of flow */
            // The guards run in the order Sx, SXX, T because each is nested in the previous one,
            // so Emsg names only the first failure. The 0.0001 tolerance treats tiny values as
            // zero; for example, Sx = 0.00005 fails.
            if (System.Math.Abs(Sx - 0.0) >= 0.0001)
            {
                if (System.Math.Abs(SXX - 0.0) >= 0.0001)
                {
                    if (System.Math.Abs(T - 0.0) >= 0.0001)
                    {
                        if (System.Math.Abs(G - C7()) >= 0.0001)
                        {
                            if (System.Math.Abs((C7() + (F / ((C7() / G) - C7())))) >= 0.0001)
                            {
                                L = WW + X * (Sx / Sx);
                                // A positive Q from the caller is kept as a known discharge. Only
                                // Q <= 0 triggers computing it from the expression with C1 = 0.56,
                                // exponents C3 = 1.67 and C4 = 2.67, and slope exponent C2 = 0.5.
                                if (Q <= 0.0)
                                {
                                    Q = (C1() / ManningsN) *
                                        (System.Math.Pow(Sx, C3()) * System.Math.Pow(X, C4()) +
                                         System.Math.Pow(Sw, C3()) * System.Math.Pow(L, C4()) -
                                         System.Math.Pow(Sw, C3()) * System.Math.Pow(L - WW, C4())) *
                                         System.Math.Pow(S, C2());
                                }
                                // Depth adds the rise across X at slope Sx to the rise across WW
                                // at slope Sw. For example, X = 2, Sx = 0.02, WW = 0.5 and Sw =
                                // 0.08 give 0.04 + 0.04 = 0.08.
                                DepthOfFlow = X * Sx + WW * Sw;
                                // Area is 0.5·Sx·X² + WW·Sx·X + 0.5·Sw·WW² (C2 = 0.5, C6 = 2).
                                // With the numbers above that is 0.04 + 0.02 + 0.01 = 0.07, and
                                // Velocity is Q divided by it.
                                A = C2() * Sx * System.Math.Pow(X, C6()) + WW * Sx * X +
                                    C2() * Sw * System.Math.Pow(WW, C6());
                                Velocity = Q / A;
                                F = Sw / SXX;
                                // G is the share of T taken by WW, so G = 1 whenever T < W.
                                G = WW / T;
                                // Eo is 1 when the whole spread lies within W. Otherwise it is
                                // derived from F and G with exponent C4 = 2.67.
                                if (T < W)
                                {
                                    Eo = 1.0;
                                }
                                else
                                {
                                    Eo = C7() / (C7() + (F / (System.Math.Pow((C7() + (F / ((C7() / G) - C7()))), C4()) - C7())));
                                }
                                bRetVal = true;
                            }
                            else
                            {
                                Emsg = String.Format("(C7() + (F / (C7() / G - C7()))) is at or near 0.0.");
                            }
                        }
                        else
                        {
                            Emsg = String.Format("G is at or near C7.");
                        }
                    }
                    else
                    {
                        Emsg = String.Format("T is at or near 0.0.");
                    }
                }
                else
                {
                    Emsg = String.Format("SXX is at or near 0.0.");
                }
            }
            else
            {
                Emsg = String.Format("Sx is at or near 0.0.");
            }
            return bRetVal;
        }

        public static bool DesignCurbAndGrate(ref string Emsg)
        {
            bool bRetVal = false;

            Emsg = "Not Implemented Yet!";

            return bRetVal;
        }

        public static bool DesignCurbOpening(ref string Emsg)
        {
            bool bRetVal = false;

            Emsg = "Not Implemented Yet!";

            return bRetVal;
        }

        public static bool DesignGrateInlet(ref string Emsg)
        {
            bool bRetVal = false;

            Emsg = "Not Implemented Yet!";

            return bRetVal;
        }

        public static bool DesignSlottedGrate(ref string Emsg)
        {
            bool bRetVal = false;

            Emsg = "Not Implemented Yet!";

            return bRetVal;
        }

        public static bool DesignGrateParameter(ref string Emsg)
        {
            bool bRetVal = false;

            Emsg = "Not Implemented Yet!";

            return bRetVal;
        }

        #region Private Methods
        /// <summary>
        /// Fixed factors read through these methods. C2 serves both as the slope exponent in Q and
        /// as the one-half factor in the area, so changing it alters both.
        /// </summary>
        private static double C1()
        {
            return 0.56;
        }

        private static double C2()
        {
            return 0.500;
        }

        private static double C3()
        {
            return 1.67;
        }

        private static double C4()
        {
            return 2.67;
        }

        private static double C5()
        {
            return 0.375;
        }

        private static double C6()
        {
            return 2.0;
        }

        private static double C7()
        {
            return 1.0;
        }

        private static double C9()
        {
            return 0.1;
        }

        private static double C11()
        {
            return 64.4;
        }
        #endregion
    }
}
