/*
 * Holds a table of rainfall values keyed by frequency and then by duration, fills it from six
 * HYDRO 35 depths, and fits per-frequency coefficients B, D and E of the curve I = B / (D + td)^E.
 * CalculateDataFromHydro35Data writes the six inputs through SetRainfall, derives 24 more values
 * as weighted sums of stored values, then turns every depth into a per-hour rate.
 * CalculateCoefficients reads that table back through GetRainfall and fills three coefficient
 * dictionaries, which GetB, GetD and GetE serve only after a fit has succeeded. The table and
 * coefficient dictionaries are shared state, so the fill must run before the fit, and later writes
 * to the table leave the stored coefficients and flag untouched until the fit runs again.
 */
using System.Diagnostics;

namespace Autodesk.SOLLETRO.ZenroVia
{
    //
    //  This class represents intensity-duration-frequency (IDF) data for a location.
    //
    public class BelretecIDFData
    {
        /// <summary>
        /// Outer key is the frequency, inner key the duration; both are matched as exact double
        /// values, so 2.0 and 2.0000001 are separate entries.
        /// </summary>
        private System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, DoubleValue>> m_RainfallData;

        /// <summary>
        /// True only after a CalculateCoefficients call in which every frequency in the table was
        /// fitted; the coefficient getters return false while it is false.
        /// </summary>
        private bool m_bCoefficientsCalculated;
        /// <summary>
        /// Per frequency, the fitted B from CalculateCoefficients.
        /// </summary>
        private System.Collections.Generic.Dictionary<double, double> m_Bs;
        /// <summary>
        /// Per frequency, the offset added to the duration that the search in CalculateCoefficients
        /// settles on.
        /// </summary>
        private System.Collections.Generic.Dictionary<double, double> m_Ds;
        /// <summary>
        /// Per frequency, the log-log slope used as the exponent.
        /// </summary>
        private System.Collections.Generic.Dictionary<double, double> m_Es;

        /// <summary>
        /// Starts with an empty table and no coefficients, so every coefficient getter returns
        /// false until data is added and fitted.
        /// </summary>
        public BelretecIDFData()
        {
            m_RainfallData = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, DoubleValue>>();

            m_bCoefficientsCalculated = false;
            m_Bs = new System.Collections.Generic.Dictionary<double, double>();
            m_Ds = new System.Collections.Generic.Dictionary<double, double>();
            m_Es = new System.Collections.Generic.Dictionary<double, double>();
        }

        //
        //  Fills all 30 values if the 6 values from HYDRO 35 are given.
        //
        public bool CalculateDataFromHydro35Data(DoubleValue Rainfall_2_5, DoubleValue Rainfall_2_15, DoubleValue Rainfall_2_60, DoubleValue Rainfall_100_5, DoubleValue Rainfall_100_15, DoubleValue Rainfall_100_60)
        {
            // Stays false unless all six inputs were stored and every counted derived value was
            // written.
            bool bResult = false;

            //
            //  Set the 6 input values.
            //
            bool bSet1 = SetRainfall(2.0, 5.0, Rainfall_2_5);
            bool bSet2 = SetRainfall(2.0, 15.0, Rainfall_2_15);
            bool bSet3 = SetRainfall(2.0, 60.0, Rainfall_2_60);

            bool bSet4 = SetRainfall(100.0, 5.0, Rainfall_100_5);
            bool bSet5 = SetRainfall(100.0, 15.0, Rainfall_100_15);
            bool bSet6 = SetRainfall(100.0, 60.0, Rainfall_100_60);

            // The 2- and 100-year values at 5, 15 and 60 are what every later step reads back, by
            // these exact keys.
            Trace.Assert((bSet1 == true) && (bSet2 == true) && (bSet3 == true) && (bSet4 == true) && (bSet5 == true) && (bSet6 == true), "(bSet1 == true) && (bSet2 == true) && (bSet3 == true) && (bSet4 == true) && (bSet5 == true) && (bSet6 == true)");
            if (bSet1 && bSet2 && bSet3 && bSet4 && bSet5 && bSet6)
            {
                // nTries counts each derived value attempted (12 in the first set, 12 in the
                // second) and nSuccesses each one stored; the per-hour conversion in the third set
                // is not counted.
                ushort nTries = 0;
                ushort nSuccesses = 0;

                //
                //  Compute the remaining 24 given the 6 above.
                //
                System.Collections.Generic.List<double> frequenciesTo100 = new System.Collections.Generic.List<double>();

                //
                //  The first set uses fixed coefficients.
                //
                frequenciesTo100.Add(5.0);
                frequenciesTo100.Add(10.0);
                frequenciesTo100.Add(25.0);
                frequenciesTo100.Add(50.0);

                // Starts with the three input durations and later gains 10 and 30 for the third
                // set.
                System.Collections.Generic.List<double> durationsTo60 = new System.Collections.Generic.List<double>();
                durationsTo60.Add(5.0);
                durationsTo60.Add(15.0);
                durationsTo60.Add(60.0);

                foreach (double duration in durationsTo60)
                {
                    Trace.Assert(duration > 0.0, "Duration > 0");
                    if (duration > 0.0)
                    {
                        //
                        //  First get the 100-yr durations.
                        //
                        DoubleValue rainfall100 = new DoubleValue();
                        // Both the 100-year and 2-year values at this duration are needed; if
                        // either is missing, nothing for this duration is written or counted.
                        bool bGet100 = GetRainfall(100.0, duration, ref rainfall100);
                        Trace.Assert(bGet100, "bGet100 == true");
                        if (bGet100)
                        {
                            //
                            //  Now get the 2yr durations.
                            //
                            DoubleValue rainfall2 = new DoubleValue();
                            bool bGet2 = GetRainfall(2.0, duration, ref rainfall2);
                            Trace.Assert(bGet2, "bGet2 == true");
                            if (bGet2)
                            {
                                //
                                //  Then just interpolate using the known coefficients.
                                //
                                foreach (double frequency in frequenciesTo100)
                                {
                                    Trace.Assert(frequency > 0.0, "Frequency > 0");
                                    if (frequency > 0.0)
                                    {
                                        double coefficient100 = 0.0;
                                        double coefficient2 = 0.0;

                                        // The frequency is cast to int only to pick its weight
                                        // pair; a frequency other than 5, 10, 25 or 50 leaves both
                                        // weights at 0 and is skipped by the check below.
                                        int i_frequency = (int)frequency;
                                        switch (i_frequency)
                                        {
                                            case 5:
                                                {
                                                    nTries++;

                                                    coefficient100 = 0.278;
                                                    coefficient2 = 0.674;
                                                }
                                                break;
                                            case 10:
                                                {
                                                    nTries++;

                                                    coefficient100 = 0.449;
                                                    coefficient2 = 0.496;
                                                }
                                                break;
                                            case 25:
                                                {
                                                    nTries++;

                                                    coefficient100 = 0.669;
                                                    coefficient2 = 0.293;
                                                }
                                                break;
                                            case 50:
                                                {
                                                    nTries++;

                                                    coefficient100 = 0.835;
                                                    coefficient2 = 0.146;
                                                }
                                                break;
                                            default:
                                                break;
                                        }

                                        Trace.Assert(coefficient100 > 0.0, "Coefficient_100 > 0.0");
                                        if (coefficient100 > 0.0)
                                        {
                                            // Weighted sum of the 100-year and 2-year values at
                                            // the same duration, tagged with the 100-year value's
                                            // units. Example: 100-year 2.0 and 2-year 1.0 at 5 min
                                            // give 0.449 * 2.0 + 0.496 * 1.0 = 1.394 for 10 years.
                                            DoubleValue newRainfall = new DoubleValue(((coefficient100 * rainfall100.CurValue) + (coefficient2 * rainfall2.CurValue)), rainfall100.Units);
                                            bool bSet = SetRainfall(frequency, duration, newRainfall);
                                            Trace.Assert(bSet, "bSet == true");
                                            if (bSet)
                                            {
                                                nSuccesses++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //
                //  The second set uses a ratio of known duration rainfalls to calculate the 10-min and 30-min durations.
                //
                frequenciesTo100.Add(2.0);
                // frequenciesTo100 now holds 5, 10, 25, 50, 2 and 100, so the next two sets cover
                // all six frequencies.
                frequenciesTo100.Add(100.0);

                // This list holds the durations 10 and 30 that are filled in below; the loop reads
                // them as frequency2.
                System.Collections.Generic.List<double> frequenciesTo25 = new System.Collections.Generic.List<double>();
                frequenciesTo25.Add(10.0);
                frequenciesTo25.Add(30.0);

                foreach (double frequency in frequenciesTo100)
                {
                    Trace.Assert(frequency > 0.0, "Frequency > 0");
                    if (frequency > 0.0)
                    {
                        foreach (double frequency2 in frequenciesTo25)
                        {
                            double duration1 = 0.0;
                            double duration2 = 0.0;

                            double ratio1 = 0.0;
                            double ratio2 = 0.0;

                            int i_frequency2 = (int)frequency2;
                            // Each new duration is a weighted sum of two stored neighbours: 10 min
                            // uses 0.59 of the 15-min and 0.41 of the 5-min value, 30 min uses
                            // 0.49 of the 60-min and 0.51 of the 15-min value.
                            switch (i_frequency2)
                            {
                                case 10:
                                    {
                                        nTries++;

                                        ratio1 = 0.59;
                                        duration1 = 15;

                                        ratio2 = 0.41;
                                        duration2 = 5;
                                    }
                                    break;
                                case 30:
                                    {
                                        nTries++;

                                        ratio1 = 0.49;
                                        duration1 = 60;

                                        ratio2 = 0.51;
                                        duration2 = 15;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            if (frequency2 > 0.0)
                            {
                                //
                                //  Get the two known durations of this frequency and interpolate the unknown one.
                                //
                                DoubleValue rainfall1 = new DoubleValue();
                                // For frequencies 5 to 50 these lookups read values the first set
                                // wrote; for 2 and 100 they read the original inputs.
                                bool bGet1 = GetRainfall(frequency, duration1, ref rainfall1);
                                Trace.Assert(bGet1, "bGet1 == true");
                                if (bGet1)
                                {
                                    DoubleValue rainfall2 = new DoubleValue();
                                    bool bGet2 = GetRainfall(frequency, duration2, ref rainfall2);
                                    Trace.Assert(bGet2, "bGet2 == true");
                                    if (bGet2)
                                    {
                                        // Example: with a 15-min value of 1.2 and a 5-min value of
                                        // 0.8, the 10-min value is 0.59 * 1.2 + 0.41 * 0.8 = 0.708
                                        // + 0.328 = 1.036, stored under duration 10 with the first
                                        // value's units.
                                        DoubleValue newRainfall = new DoubleValue(((ratio1 * rainfall1.CurValue) + (ratio2 * rainfall2.CurValue)), rainfall1.Units);
                                        bool bSet = SetRainfall(frequency, frequency2, newRainfall);
                                        Trace.Assert(bSet, "bSet == true");
                                        if (bSet)
                                        {
                                            nSuccesses++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //
                //  Now the third set -- converts the rainfall depths to rainfall depths per hour.
                //
                durationsTo60.Add(10.0);
                // With 10 and 30 added, the loop below visits all 30 frequency and duration pairs.
                durationsTo60.Add(30.0);

                foreach (double frequency in frequenciesTo100)
                {
                    Trace.Assert(frequency > 0.0, "Frequency > 0");
                    if (frequency > 0.0)
                    {
                        foreach (double duration in durationsTo60)
                        {
                            Trace.Assert(duration > 0.0, "Duration > 0");
                            if (duration > 0.0)
                            {
                                DoubleValue rainfall = new DoubleValue();
                                bool bGet = GetRainfall(frequency, duration, ref rainfall);
                                Trace.Assert(bGet == true, "bGet == true");
                                if (bGet)
                                {
                                    // Scales the depth over the duration to a one-hour rate, e.g.
                                    // 0.5 over 15 minutes becomes 0.5 * (60 / 15) = 2.0; this runs
                                    // only after both interpolation sets, which work on depths.
                                    rainfall.CurValue = (rainfall.CurValue) * (60.0 / duration);
                                    // The return value is not checked here, so these writes do not
                                    // affect the result.
                                    SetRainfall(frequency, duration, rainfall);
                                }
                            }
                        }
                    }
                }

                // True only if every counted attempt was stored; the first set counts an attempt
                // only after its two lookups succeed, while the second counts before its lookups,
                // so a missing neighbour there makes the result false.
                Trace.Assert(nTries > 0 && nSuccesses == nTries, "(Tries > 0) && (Successes == Tries)");
                if (nTries > 0 && nSuccesses == nTries)
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        //
        //  Calculate the IDF coefficients.
        //
        public bool CalculateCoefficients()
        {
            bool bResult = false;

            // Clearing first means a failed run leaves the flag false even if some frequencies
            // were already fitted into the dictionaries.
            m_bCoefficientsCalculated = false;
            m_Bs.Clear();
            m_Ds.Clear();
            m_Es.Clear();

            ushort nTries = 0;
            ushort nSuccesses = 0;

            // Each frequency is fitted on its own from three of its durations: the shortest, the
            // longest and one in between.
            foreach (var entry in m_RainfallData)
            {
                double frequency = entry.Key;
                System.Diagnostics.Trace.Assert(frequency > 0.0, "Frequency > 0");
                if (frequency > 0.0)
                {
                    double upperDuration = 0.0;
                    double middleDuration = 0.0;
                    double lowerDuration = 0.0;

                    // Sorting by duration makes index 0 the shortest (upperDuration) and index
                    // count the longest (lowerDuration). With a single duration count is 0,
                    // lowerDuration stays 0 and its lookup fails unless a 0 duration is stored, so
                    // the method returns false.
                    var sortedDurationData = new System.Collections.Generic.SortedDictionary<double, DoubleValue>(entry.Value);
                    int count = sortedDurationData.Count - 1;
                    int i = 0;
                    foreach (var durationEntry in sortedDurationData)
                    {
                        if (i == 0)
                        {
                            upperDuration = durationEntry.Key;
                        }
                        else if (i == count)
                        {
                            lowerDuration = durationEntry.Key;
                        }
                        i++;
                    }

                    bool bFound = false;
                    // The middle pick is the first duration at or above half the span between
                    // shortest and longest, or the second-to-last one if none reaches it first.
                    // Example: durations 5, 10, 15, 30, 60 give half = 27.5 and middle 30.
                    double half = (lowerDuration - upperDuration) / 2.0;
                    int lastIndex = count - 1;
                    i = 0;
                    foreach (var durationEntry in sortedDurationData)
                    {
                        if (!bFound)
                        {
                            if (durationEntry.Key >= half)
                            {
                                middleDuration = durationEntry.Key;
                                break;
                            }
                            else
                            {
                                if (i == lastIndex)
                                {
                                    middleDuration = durationEntry.Key;
                                    break;
                                }
                            }
                        }
                        i++;
                    }

                    //
                    //  The intensity-duration-frequency equation is:
                    //
                    //      I = B / (D + td)^E
                    //
                    //  where I is in in/hr, td is duration in min, and B, D, and E are coefficients.
                    //
                    //  Since this is fit to a power curve, iteratively increase D until the log-log slope of the first
                    //  segment reaches that of the second.  That gives D and E.  We then just fit the single linear equation to get B.
                    //

                    //
                    //  Get the rainfall depth at the upper, middle, and lower durations.
                    //
                    nTries++;

                    // A frequency counts as tried before its lookups, so any missing duration
                    // makes the whole fit report failure.
                    DoubleValue rainfallUpper = new DoubleValue();
                    bool bGet1 = GetRainfall(frequency, upperDuration, ref rainfallUpper);
                    DoubleValue rainfallMiddle = new DoubleValue();
                    bool bGet2 = GetRainfall(frequency, middleDuration, ref rainfallMiddle);
                    DoubleValue rainfallLower = new DoubleValue();
                    bool bGet3 = GetRainfall(frequency, lowerDuration, ref rainfallLower);
                    Trace.Assert((bGet1 == true) && (bGet2 == true) && (bGet3 == true), "(bGet1 == true) && (bGet2 == true) && (bGet3 == true)");
                    if (bGet1 && bGet2 && bGet3)
                    {
                        double iUpper = 0.0;
                        // Values are requested in inches; after CalculateDataFromHydro35Data they
                        // are per-hour rates, which the fit treats as intensities.
                        rainfallUpper.As(eUnits.kInches, ref iUpper);

                        double iMiddle = 0.0;
                        rainfallMiddle.As(eUnits.kInches, ref iMiddle);

                        double iLower = 0.0;
                        rainfallLower.As(eUnits.kInches, ref iLower);

                        //
                        //  Find the D and E values.
                        //
                        double lnTdUpper = System.Math.Log(iUpper);
                        double lnTdMiddle = System.Math.Log(iMiddle);
                        double lnTdLower = System.Math.Log(iLower);

                        double tdUpper = 0.0;
                        double tdMiddle = 0.0;
                        double tdLower = 0.0;
                        double lnTdFirstToSecond = 0.0;
                        double lnTdSecondToThird = 0.0;
                        double lnTdSlopeDiff;

                        double d = 0.0;
                        double e = 0.0;

                        // Offsets are tried from 0.1 up to just under 1001 in steps of 0.1; the
                        // first offset at which the slope from shortest to middle reaches the
                        // slope from middle to longest is kept, together with that second slope.
                        // If none qualifies, both stay 0.
                        for (double d_plus = 0.1; d_plus < 1001; d_plus += 0.1)
                        {
                            tdUpper = System.Math.Log(upperDuration + d_plus);
                            tdMiddle = System.Math.Log(middleDuration + d_plus);
                            tdLower = System.Math.Log(lowerDuration + d_plus);

                            // Slopes are the drop in log intensity per rise in log(duration +
                            // offset), so intensities that fall with duration give positive
                            // values.
                            lnTdFirstToSecond = (lnTdUpper - lnTdMiddle) / (tdMiddle - tdUpper);
                            lnTdSecondToThird = (lnTdMiddle - lnTdLower) / (tdLower - tdMiddle);

                            if (lnTdFirstToSecond >= lnTdSecondToThird)
                            {
                                //
                                //  Once the slope of the first segment reaches that of the second, we found the right fit.
                                //
                                d = lnTdSecondToThird;
                                e = d_plus;

                                break;
                            }
                        }

                        // Solves ln I = ln B - slope * ln(td + offset) at the longest duration for
                        // B, i.e. B = exp(slope * ln(longest + offset) + ln ILongest); with slope
                        // and offset left at 0 this is just the longest-duration value.
                        lnTdSlopeDiff = System.Math.Exp(d * tdLower + lnTdLower);

                        //
                        //  Get the B value.
                        //
                        double b = lnTdSlopeDiff;

                        // The offset is stored as D and the slope as E, matching the positions of
                        // D and E in I = B / (D + td)^E.
                        m_Bs.Add(frequency, b);
                        m_Ds.Add(frequency, e);
                        m_Es.Add(frequency, d);

                        nSuccesses++;
                    }
                }
            }

            // An empty table gives zero tries, so it returns false with the flag unset.
            Trace.Assert(nTries > 0 && nSuccesses == nTries, "(Tries > 0) && (Successes == Tries)");
            if (nTries > 0 && nSuccesses == nTries)
            {
                bResult = true;
                m_bCoefficientsCalculated = true;
            }

            return bResult;
        }

        /// <summary>
        /// Hands out the stored inner dictionary itself, so changes made through it change the
        /// table; on a miss DurationData is null and the result false.
        /// </summary>
        public bool GetDurationData(double Frequency, out System.Collections.Generic.Dictionary<double, DoubleValue> DurationData)
        {
            bool bResult = false;

            if (m_RainfallData.TryGetValue(Frequency, out DurationData))
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// On a hit the caller's variable is assigned the stored value; on a miss it keeps its
        /// object with CurValue set to 0 and the result is false. Both keys must match exactly.
        /// </summary>
        public bool GetRainfall(double Frequency, double Duration, ref DoubleValue Rainfall)
        {
            bool bResult = false;

            Rainfall.CurValue = 0.0;

            System.Collections.Generic.Dictionary<double, DoubleValue> durationData = new System.Collections.Generic.Dictionary<double, DoubleValue>();
            if (m_RainfallData.TryGetValue(Frequency, out durationData) && durationData.TryGetValue(Duration, out DoubleValue rainfall))
            {
                Rainfall = rainfall;

                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Adds or overwrites the value at the two keys, creating the frequency row on first use;
        /// it returns true whenever a row was found or made, and does not reset the coefficients.
        /// </summary>
        public bool SetRainfall(double Frequency, double Duration, DoubleValue Rainfall)
        {
            bool bResult = false;

            System.Collections.Generic.Dictionary<double, DoubleValue> durationData = null;
            if (m_RainfallData.ContainsKey(Frequency))
            {
                m_RainfallData.TryGetValue(Frequency, out durationData);
            }
            else
            {
                durationData = new System.Collections.Generic.Dictionary<double, DoubleValue>();
                m_RainfallData.Add(Frequency, durationData);
            }

            Trace.Assert(durationData != null, "DurationData is null!");
            if (durationData != null)
            {
                if (durationData.ContainsKey(Duration))
                {
                    durationData[Duration] = Rainfall;

                    bResult = true;
                }
                else
                {
                    durationData.Add(Duration, Rainfall);

                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns false and 0 unless the last CalculateCoefficients run succeeded and fitted this
        /// exact frequency.
        /// </summary>
        public bool GetB(double Frequency, out double CoefficientB)
        {
            bool bResult = false;

            CoefficientB = 0.0;

            Trace.Assert(m_bCoefficientsCalculated == true, "m_bCoefficientsCalculated == true");
            if (m_bCoefficientsCalculated)
            {
                Trace.Assert(m_Bs.ContainsKey(Frequency) == true, "m_Bs.ContainsKey(Frequency) == true");
                if (m_Bs.ContainsKey(Frequency))
                {
                    double b = 0.0;
                    bool bGet = m_Bs.TryGetValue(Frequency, out b);
                    Trace.Assert(bGet == true, "bGet == true");
                    if (bGet)
                    {
                        CoefficientB = b;
                        bResult = true;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Same rule as GetB; yields the offset added to the duration.
        /// </summary>
        public bool GetD(double Frequency, out double CoefficientD)
        {
            bool bResult = false;

            CoefficientD = 0.0;

            Trace.Assert(m_bCoefficientsCalculated == true, "m_bCoefficientsCalculated == true");
            if (m_bCoefficientsCalculated)
            {
                Trace.Assert(m_Ds.ContainsKey(Frequency) == true, "m_Ds.ContainsKey(Frequency) == true");
                if (m_Ds.ContainsKey(Frequency))
                {
                    double d = 0.0;
                    bool bGet = m_Ds.TryGetValue(Frequency, out d);
                    Trace.Assert(bGet == true, "bGet == true");
                    if (bGet)
                    {
                        CoefficientD = d;
                        bResult = true;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Same rule as GetB; yields the exponent, the fitted log-log slope.
        /// </summary>
        public bool GetE(double Frequency, out double CoefficientE)
        {
            bool bResult = false;

            CoefficientE = 0.0;

            Trace.Assert(m_bCoefficientsCalculated == true, "m_bCoefficientsCalculated == true");
            if (m_bCoefficientsCalculated)
            {
                Trace.Assert(m_Es.ContainsKey(Frequency) == true, "m_Es.ContainsKey(Frequency) == true");
                if (m_Es.ContainsKey(Frequency))
                {
                    double e = 0.0;
                    bool bGet = m_Es.TryGetValue(Frequency, out e);
                    Trace.Assert(bGet == true, "bGet == true");
                    if (bGet)
                    {
                        CoefficientE = e;
                        bResult = true;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Exposes the live table rather than a copy; replacing it leaves the coefficient
        /// dictionaries and CoefficientsCalculated as they were for the previous table.
        /// </summary>
        public System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, DoubleValue>> RainfallData
        {
            get { return m_RainfallData; }
            set { m_RainfallData = value; }
        }

        /// <summary>
        /// Reflects only the most recent CalculateCoefficients run.
        /// </summary>
        public bool CoefficientsCalculated
        {
            get { return m_bCoefficientsCalculated; }
        }

        public override bool Equals(object obj)
        {
            // Null or an object of another type compares unequal. Comparison is
            // by reference on the dictionaries, not by content.
            BelretecIDFData other = obj as BelretecIDFData;
            return other != null && RainfallData.Equals(other.RainfallData);
        }

        /// <summary>
        /// Hashes the table reference, consistent with the reference comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return RainfallData.GetHashCode();
        }

        /// <summary>
        /// Lists each frequency with its coefficients or a not-calculated label, then each of its
        /// durations with its value, in the dictionaries' enumeration order rather than sorted.
        /// </summary>
        public override string ToString()
        {
            string sReturn = ZenroVia.BELRETEC_HYDCALCSCS_STR_IDF_DATA;
            sReturn += ":\n";

            double B = 0.0;
            double D = 0.0;
            double E = 0.0;
            bool bGetB = false;
            bool bGetD = false;
            bool bGetE = false;

            foreach (var frequency in RainfallData)
            {
                sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_FREQUENCY;
                sReturn += " = ";
                sReturn += (frequency.Key).ToString();
                sReturn += " ";
                sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_YR;
                sReturn += ":\n";

                sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_COEFFICIENTS;
                sReturn += ": ";
                // When a fit has run but this frequency has no coefficients, the inner else writes
                // the not-calculated label instead.
                if (CoefficientsCalculated == true)
                {
                    bGetB = GetB(frequency.Key, out B);
                    bGetD = GetD(frequency.Key, out D);
                    bGetE = GetE(frequency.Key, out E);

                    Trace.Assert((bGetB == true) && (bGetD == true) && (bGetE == true), "(bGetB == true) && (bGetD == true) && (bGetE == true)");
                    if ((bGetB != false) && (bGetD != false) && (bGetE != false))
                    {
                        sReturn += "B = ";
                        sReturn += B.ToString();
                        sReturn += "; D = ";
                        sReturn += D.ToString();
                        sReturn += "; E = ";
                        sReturn += E.ToString();
                        sReturn += "\n";
                    }
                    else
                    {
                        sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_NOT_CALCULATED;
                        sReturn += "\n";
                    }
                }
                else
                {
                    sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_NOT_CALCULATED;
                    sReturn += "\n";
                }

                foreach (var duration in frequency.Value)
                {
                    sReturn += "\t";
                    sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_DURATION;
                    sReturn += " = ";
                    sReturn += (duration.Key).ToString();
                    sReturn += " ";
                    sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_HR;
                    sReturn += "; ";
                    sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_RAINFALL;
                    sReturn += " = ";
                    sReturn += (duration.Value).ToString();
                    sReturn += " ";
                    sReturn += ZenroVia.BELRETEC_HYDCALCSCS_STR_IN;
                    sReturn += "\n";
                }
            }

            return sReturn;
        }
    }
}
