using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Autodesk.SOLLETRO.ZenroVia
{

    #region BelretecHydrologyCalculations Class

    /// <summary>
    /// Apart from the wetness table, the class keeps no state between calls. Each method checks its
    /// inputs in a fixed nested order, and a failing check appends its own message through
    /// MsgInvalidOutputFor.
    /// </summary>
    public class BelretecHydrologyCalculations
    {

        #region Constructors

        /// <summary>
        /// Starts with an empty table. AdjustCurveNumber fills it with twenty entries the first
        /// time it runs, because it tests the entry count rather than relying on the table being
        /// built here.
        /// </summary>
        public BelretecHydrologyCalculations()
        {
            m_mapWetnessConditionAdjustments = new SortedDictionary<uint, BelretecAntecedentWetnessConditionAdjustment>();
        }

        #endregion

        #region Compute Methods

        /// <summary>
        /// Applies Q = (P - Ia)^2 / (P - Ia + S), with P converted to inches and Ia and S used as
        /// already in inches, then writes Q into runoff in runoff's own units. For P = 3 in, Ia =
        /// 0.5 and S = 2.5, the result is (2.5)^2 / (2.5 + 2.5) = 1.25 in.
        /// </summary>
        public CalculationResult RunoffBySCS(DoubleValue rainfall, double maxRetention, double initialAbstraction, DoubleValue runoff)
        {
            StringBuilder sError = new StringBuilder();
            bool bResult = false;
            // Zeroed first so every early exit leaves runoff at 0 rather than a stale value. That
            // includes the case where rainfall does not exceed the abstraction.
            runoff.CurValue = 0.0;

            if (rainfall.CurValue >= 0d)
            {
                double dRunoffInches = 0.0;
                // A failed conversion to inches is reported with the same rainfall message as a
                // negative rainfall, so the message alone does not tell the two cases apart.
                if (rainfall.As( eUnits.kInches, ref dRunoffInches))
                {
                    // Checks run in a fixed order: rainfall, then initial abstraction, then
                    // retention. Only the first failure gets a message.
                    if (initialAbstraction >= 0.0)
                    {
                        if (maxRetention >= 0.0)
                        {
                            double dDenominator = dRunoffInches - initialAbstraction;

                            // Only rainfall above the abstraction produces runoff. At or below it,
                            // runoff keeps the zero set above and Result stays false.
                            if (dDenominator > 0d)
                            {
                                // Squaring the excess before dividing by excess plus retention
                                // keeps the result at or below the excess. With S = 0 the runoff
                                // equals P - Ia, and a larger S lowers it.
                                double actualRunoff = Math.Pow(dDenominator, 2.0) / (dDenominator + maxRetention);
                                DoubleValue actualValue = new DoubleValue(actualRunoff, eUnits.kInches);

                                double actualInOriginalUnits = actualRunoff;
                                // The inch result is converted back into the caller's units. If
                                // that conversion fails, runoff keeps its zero and Result stays
                                // false.
                                if (actualValue.As(runoff.Units, ref actualInOriginalUnits))
                                {
                                    runoff.CurValue = actualInOriginalUnits;
                                    bResult = true;
                                }
                            }
                        }
                        else
                        {
                            sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_MAXIMUM_RETENTION));
                        }
                    }
                    else
                    {
                        sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_INITIAL_ABSTRACTION));
                    }
                }
                else
                {
                    sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_RAINFALL));
                }
            }
            else
            {
                sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_RAINFALL));
            }

            // The result carries the same runoff argument the method has written to, plus every
            // message collected along the way.
            CalculationResult result = new CalculationResult();
            result.Result = bResult;
            result.Runoff = runoff;
            result.ErrorMessage = sError.ToString();

            return result;
        }

        /// <summary>
        /// Takes the initial abstraction as 0.2 of the maximum retention before delegating, so S =
        /// 2.5 gives Ia = 0.5. A negative retention gives a negative abstraction, which RunoffBySCS
        /// rejects with the initial-abstraction message before it ever checks retention.
        /// </summary>
        public CalculationResult RunoffBySCSAssumedInitial(DoubleValue rainfall, double maxRetention, DoubleValue runoff)
        {
            double dInitialAbstraction = 0.2 * maxRetention;

            return RunoffBySCS(rainfall, maxRetention, dInitialAbstraction, runoff);
        }

        /// <summary>
        /// Checks the condition-2 curve number against 40..100, adjusts it for the wetness
        /// condition and turns it into retention S = 1000/CN - 10, then hands off to the
        /// assumed-initial path. For CN 80 at condition 2, S = 2.5 and Ia = 0.5.
        /// </summary>
        public CalculationResult RunoffByCurveNumberAssumedInitial(DoubleValue rainfall, uint curveNumber, DoubleValue runoff, uint antecedentWetnessCondition)
        {
            StringBuilder sError = new StringBuilder();
            bool bResult = false;

            // The range check is made on the number as given, before the wetness adjustment.
            if (curveNumber >= 40 && curveNumber <= 100)
            {
                uint adjustedNumber = AdjustCurveNumber(curveNumber, antecedentWetnessCondition);
                // Floating-point division keeps the fraction: CN 75 gives 1000/75 - 10 = 3.33, not
                // 3. CN 100 at condition 2 gives S = 0, so the runoff equals the whole rainfall.
                double maxRetention = 1000.0 / adjustedNumber - 10;

                // For a valid curve number the result comes straight from the delegated call,
                // which checks rainfall and converts units itself.
                return RunoffBySCSAssumedInitial(rainfall, maxRetention, runoff);
            }
            else
            {
                sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_CURVE_NUMBER));
            }

            // Reached only for an out-of-range curve number. Runoff is returned without the
            // zeroing that RunoffBySCS does.
            CalculationResult result = new CalculationResult();
            result.Result = bResult;
            result.Runoff = runoff;
            result.ErrorMessage = sError.ToString();

            return result;
        }

        /// <summary>
        /// Maps a condition-2 curve number to condition 1 or 3 through a table keyed by CN / 5
        /// (integer division). For CN 77, key 15 selects the entry built from (56, 75, 88).
        /// Condition 2, or any other condition value, returns 77 unchanged. A number whose key has
        /// no entry is also returned unchanged: anything below 5, or 105 and above.
        /// </summary>
        public uint AdjustCurveNumber(uint condition2CurveNumber, uint antecedentWetnessCondition)
        {
            uint adjustedNumber = condition2CurveNumber;
            uint key = 0;

            // The table is built on the first call, while the map is still empty. Later calls find
            // twenty entries and go straight to the lookup.
            if (m_mapWetnessConditionAdjustments.Count != 20)
            {
                uint dBottom = 0;
                uint dAdjust = 0;
                uint dBaseLineAMC = 0;

                for (uint i = 1; i < 21; i++)
                {
                    // Row i carries the baseline 5 * i, so rows 1 to 20 cover baselines 5 to 100
                    // in steps of five.
                    dBaseLineAMC = 5 * i;

                    dBottom = 0;
                    dAdjust = 0;

                    // Each case supplies the two values stored with that row's baseline. In every
                    // row, dBottom is at or below the baseline and dAdjust is at or above it, and
                    // all three meet at 100 in row 20.
                    switch (i)
                    {
                        case 1:
                            dBottom = 2;
                            dAdjust = 13;
                            break;
                        case 2:
                            dBottom = 4;
                            dAdjust = 22;
                            break;
                        case 3:
                            dBottom = 6;
                            dAdjust = 30;
                            break;
                        case 4:
                            dBottom = 9;
                            dAdjust = 37;
                            break;
                        case 5:
                            dBottom = 12;
                            dAdjust = 43;
                            break;
                        case 6:
                            dBottom = 15;
                            dAdjust = 50;
                            break;
                        case 7:
                            dBottom = 18;
                            dAdjust = 55;
                            break;
                        case 8:
                            dBottom = 22;
                            dAdjust = 60;
                            break;
                        case 9:
                            dBottom = 26;
                            dAdjust = 65;
                            break;
                        case 10:
                            dBottom = 31;
                            dAdjust = 70;
                            break;
                        case 11:
                            dBottom = 35;
                            dAdjust = 74;
                            break;
                        case 12:
                            dBottom = 40;
                            dAdjust = 78;
                            break;
                        case 13:
                            dBottom = 45;
                            dAdjust = 82;
                            break;
                        case 14:
                            dBottom = 51;
                            dAdjust = 85;
                            break;
                        case 15:
                            dBottom = 56;
                            dAdjust = 88;
                            break;
                        case 16:
                            dBottom = 63;
                            dAdjust = 91;
                            break;
                        case 17:
                            dBottom = 70;
                            dAdjust = 94;
                            break;
                        case 18:
                            dBottom = 78;
                            dAdjust = 96;
                            break;
                        case 19:
                            dBottom = 87;
                            dAdjust = 98;
                            break;
                        case 20:
                            dBottom = 100;
                            dAdjust = 100;
                            break;
                    }

                    // Every case from 1 to 20 sets dBottom above zero, so all twenty rows are
                    // added and later calls find a count of 20.
                    if (dBottom > 0u)
                    {
                        BelretecAntecedentWetnessConditionAdjustment adjusting = new BelretecAntecedentWetnessConditionAdjustment(
                            dBottom, dBaseLineAMC, dAdjust);
                        m_mapWetnessConditionAdjustments.Add(i, adjusting);
                    }
                }
            }

            // Integer division rounds down, so 75 through 79 all share key 15 and the baseline-75
            // row. Nothing is interpolated between rows.
            key = condition2CurveNumber / 5;


            BelretecAntecedentWetnessConditionAdjustment found;
            if (m_mapWetnessConditionAdjustments.TryGetValue(key, out found))
            {
                // The default label sits between the two cases, but C# matches by value. So only
                // conditions 1 and 3 change the number, and every other value keeps the input.
                switch (antecedentWetnessCondition)
                {
                    case 1:
                        adjustedNumber = found.Condition1;
                        break;
                    default:
                        break; //AMC 2 will use baseline
                    case 3:
                        adjustedNumber = found.Condition3;
                        break;
                }
            }

            return adjustedNumber;
        }

        /// <summary>
        /// Builds one message line: the invalid-input prefix, a space, the parameter label and a
        /// newline. Messages appended in sequence therefore stay one per line.
        /// </summary>
        public string MsgInvalidOutputFor(string parameter)
        {
            return (ZenroVia.BELRETEC_HYDCALCSCS_STR_INVALID_INPUT_FOR + " " + parameter + "\n");
        }

        /// <summary>
        /// Returns in Factor a weight derived from two fractions: the unconnected share of the
        /// impervious area (0..1) and the impervious share of the whole area (at most 0.3). For 0.5
        /// and 0.2, the unconnected percent 50 gives 60 + 0.4 * 25 = 70, and the factor is 70 / 30
        /// * 20 = 46.67.
        /// </summary>
        public CalculationResult UnconnectedImperviousAreaFactor(double unconnectedImperviousAreaPercent, double imperviousAreaPercent)
        {
            StringBuilder sError = new StringBuilder();
            bool bResult = false;
            double imperviousAreaFactor = 0d;

            if (unconnectedImperviousAreaPercent <= 1.0 && unconnectedImperviousAreaPercent >= 0.0)
            {
                // Only an upper bound of 0.3 is checked on the impervious fraction. The
                // unconnected fraction was checked against both ends above.
                if (imperviousAreaPercent <= 0.3)
                {
                    // Both fractions are scaled to percent, because the piecewise formula and the
                    // divisor 30 below work in percent.
                    double actualPercentImpervious = imperviousAreaPercent * 100.0;

                    //Unconnected impervious area percent of actual pervious cn
                    double actualConnectedImperviousAreaPercent = unconnectedImperviousAreaPercent * 100.0;

                    //This is equation used for determining factors to use for composite cn calculation
                    double factorCalc = 0;
                    // The three pieces meet at their boundaries: at 50 the first and second both
                    // give 70, and at 75 the second and third both give 60. Across 0..100 the
                    // value falls from 100 to 45, so it stays positive for any accepted fraction.
                    if(actualConnectedImperviousAreaPercent >= 0 && actualConnectedImperviousAreaPercent < 50)
                    {
                        factorCalc = 70 + 0.6 * (50 - actualConnectedImperviousAreaPercent);
                    }
                    else if(actualConnectedImperviousAreaPercent >= 50 && actualConnectedImperviousAreaPercent < 75)
                    {
                    factorCalc = 60 + 0.4 * (75 - actualConnectedImperviousAreaPercent);
                    }
                    else if(actualConnectedImperviousAreaPercent >= 75 && actualConnectedImperviousAreaPercent <= 100)
                    {
                        factorCalc = 45 + 0.6 * (100 - actualConnectedImperviousAreaPercent);
                    }


                    // Given those ranges, this test passes for every accepted fraction. factorCalc
                    // stays 0 only if none of the pieces matched.
                    if (factorCalc > 0)
                    {
                        // The factor scales linearly with impervious percent: at 30 percent it
                        // equals factorCalc itself, and at 15 percent it is half of it.
                        imperviousAreaFactor = factorCalc / 30.0 * actualPercentImpervious;

                        bResult = true;
                    }
                }
                else
                {
                    sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_PERCENT_IMPERVIOUS_AREA));
                }
            }
            else
            {
                sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_UNCONNECTED_IMPERVIOUS_AREA));
            }

            CalculationResult result = new CalculationResult();
            result.Result = bResult;
            result.Factor = imperviousAreaFactor;
            result.ErrorMessage = sError.ToString();

            return result;
        }

        /// <summary>
        /// Raises a pervious-area curve number by a share of its bucket's gap between
        /// bestCurveNumber and givenCurveNumber, scaled by the impervious factor. For pervious CN
        /// 75 and factor 46.67, the 73..77 bucket gives 75 + (82 - 75) / 100 * 46.67 = 78.27, which
        /// truncates to 78.
        /// </summary>
        public CalculationResult CompositeCNFromUnconnectedImperviousArea(double unconnectedImperviousAreaPercent, double imperviousAreaPercent, uint perviousAreaCurveNumber)
        {
            StringBuilder sError = new StringBuilder();
            bool bResult = false;
            uint compositeCurveNumber = perviousAreaCurveNumber;

            CalculationResult areaResult = UnconnectedImperviousAreaFactor(unconnectedImperviousAreaPercent, imperviousAreaPercent);

            if (areaResult.Result == true)
            {
                double givenCurveNumber = 0.0;
                double bestCurveNumber = 0.0;

                // The buckets are centred on multiples of 5, with given as the centre. Anything
                // below 43, such as a condition-1 number under 40, takes the lowest bucket; 100
                // or more falls through to the invalid curve number branch.
                if (perviousAreaCurveNumber < 43)
                {
                    bestCurveNumber = 58.0;
                    givenCurveNumber = 40.0;
                }
                else if (perviousAreaCurveNumber >= 43 && perviousAreaCurveNumber < 48)
                {
                    bestCurveNumber = 60.5;
                    givenCurveNumber = 45.0;
                }
                else if (perviousAreaCurveNumber >= 48 && perviousAreaCurveNumber < 53)
                {
                    bestCurveNumber = 64.0;
                    givenCurveNumber = 50.0;
                }
                else if (perviousAreaCurveNumber >= 53 && perviousAreaCurveNumber < 58)
                {
                    bestCurveNumber = 68.0;
                    givenCurveNumber = 55.0;
                }
                else if (perviousAreaCurveNumber >= 58 && perviousAreaCurveNumber < 63)
                {
                    bestCurveNumber = 71.0;
                    givenCurveNumber = 60.0;
                }
                else if (perviousAreaCurveNumber >= 63 && perviousAreaCurveNumber < 68)
                {
                    bestCurveNumber = 74.5;
                    givenCurveNumber = 65.0;
                }
                else if (perviousAreaCurveNumber >= 68 && perviousAreaCurveNumber < 73)
                {
                    bestCurveNumber = 78.0;
                    givenCurveNumber = 70.0;
                }
                else if (perviousAreaCurveNumber >= 73 && perviousAreaCurveNumber < 78)
                {
                    bestCurveNumber = 82.0;
                    givenCurveNumber = 75.0;
                }
                else if (perviousAreaCurveNumber >= 78 && perviousAreaCurveNumber < 83)
                {
                    bestCurveNumber = 85.5;
                    givenCurveNumber = 80.0;
                }
                else if (perviousAreaCurveNumber >= 83 && perviousAreaCurveNumber < 88)
                {
                    bestCurveNumber = 89.0;
                    givenCurveNumber = 85.0;
                }
                else if (perviousAreaCurveNumber >= 88 && perviousAreaCurveNumber < 93)
                {
                    bestCurveNumber = 92.0;
                    givenCurveNumber = 90.0;
                }
                else if (perviousAreaCurveNumber >= 93 && perviousAreaCurveNumber < 100)
                {
                    // The top bucket sets best equal to given. Numbers 93 to 99 therefore get a
                    // zero adjustment and come back unchanged.
                    bestCurveNumber = 100.0;
                    givenCurveNumber = 100.0;
                }
                else
                {
                    // bestCurveNumber stays 0 on this branch, so the step below is skipped: Result
                    // stays false and the composite keeps the input value.
                    sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_CURVE_NUMBER));
                }

                if (bestCurveNumber > 0.0)
                {
                    // The cast to uint truncates toward zero rather than rounding, so 78.99
                    // becomes 78.
                    compositeCurveNumber = (uint)(((bestCurveNumber - givenCurveNumber) / 100.0 *
                        areaResult.Factor) + perviousAreaCurveNumber);
                    bResult = true;
                }
            }
            else
            {
                // A failed factor passes its own message through unchanged, so the caller sees
                // which fraction was rejected.
                sError.Append(areaResult.ErrorMessage);
            }

            CalculationResult result = new CalculationResult();
            result.Result = bResult;
            result.CompositeCurveNumber = compositeCurveNumber;
            result.ErrorMessage = sError.ToString();

            return result;
        }

        /// <summary>
        /// Builds an area-weighted composite curve number from each property's wetness-adjusted,
        /// impervious-corrected number, then runs the curve-number runoff on it. With two equal
        /// areas at 75 and 81 the composite is 78, S = 1000/78 - 10 = 2.82, and the assumed
        /// abstraction is about 0.56.
        /// </summary>
        public CalculationResult RunoffByWtCurveNumberAssumedInitial(DoubleValue rainfall, List<KeyValuePair<BelretecHydroProperties, double>> propertyAreaPairs, DoubleValue runoff)
        {
            StringBuilder sError = new StringBuilder();
            bool bResult = false;
            // Zeroed up front so the failure result at the end carries 0 rather than an earlier
            // value.
            runoff.CurValue = 0.0;

            //Get Total Area
            double totalArea = 0.0;
            // Weights are shares of this total. When every pair is valid they sum to 1, and the
            // composite is a true weighted mean.
            foreach (KeyValuePair<BelretecHydroProperties, double> pair in propertyAreaPairs)
            {
                totalArea += pair.Value;
            }

            double compositeCurveNumber = 0.0;

            bool bGood = false;
            foreach (KeyValuePair<BelretecHydroProperties, double> pair in propertyAreaPairs)
            {
                BelretecHydroProperties hydroProps = pair.Key;
                uint pervCurveNumber = hydroProps.CurveNumber;
                uint antecWetCond = (uint)hydroProps.AntecedentWetnessConditions;
                double unconnectedImpervArea = hydroProps.UnconnectedImperviousAreaPercent;
                double impervArea = hydroProps.ImperviousAreaPercent;

                // Only a lower bound is checked here. The composite step rejects adjusted numbers
                // of 100 or more, because no bucket matches them.
                if (pervCurveNumber >= 40)
                {
                    if (antecWetCond >= 1 && antecWetCond <= 3)
                    {
                        // The wetness adjustment is applied before the impervious correction, so
                        // the composite bucket is chosen from the adjusted number.
                        uint adjustedCn = AdjustCurveNumber(pervCurveNumber, antecWetCond);
                        double propertyArea = pair.Value;

                        // Each failing check appends its message, clears bGood and breaks out. The
                        // first bad pair decides the error, and no runoff is computed.
                        if (propertyArea > 0)
                        {
                            CalculationResult cnResult = CompositeCNFromUnconnectedImperviousArea(unconnectedImpervArea, impervArea, adjustedCn);

                            if (cnResult.Result == true)
                            {
                                // This is the pair's share of the total area times its composite
                                // number. For areas 2 and 6 with numbers 70 and 82, the terms are
                                // 17.5 and 61.5, giving 79.
                                double newWeight = (propertyArea / totalArea) * cnResult.CompositeCurveNumber;
                                // Each weighted term is summed without truncation, so the
                                // composite is the true weighted mean. For example, 0.5 * 75 +
                                // 0.5 * 81 gives 37.5 + 40.5 = 78.
                                compositeCurveNumber += newWeight;
                                bGood = true;
                            }
                            else
                            {
                                sError.Append(cnResult.ErrorMessage);
                                bGood = false;
                                break;
                            }
                        }
                        else
                        {
                            sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_AREA));
                            bGood = false;
                            break;
                        }
                    }
                    else
                    {
                        sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_ANTECEDENT_WETNESS));
                        bGood = false;
                        break;
                    }
                }
                else
                {
                    sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_CURVE_NUMBER));
                    bGood = false;
                    break;
                }
            }

            // bGood holds the last pair's outcome, but any failure breaks out with it false, so
            // true means every pair passed. An empty list leaves it false and returns Result false
            // with no message.
            if (bGood)
            {
                //If no CN was calculated then this type cannot be computed yet
                if (compositeCurveNumber == 0)
                {
                    // This branch also keeps the division by compositeCurveNumber below from
                    // running on zero.
                    sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_CURVE_NUMBER));

                    CalculationResult result = new CalculationResult();
                    result.Result = false;
                    result.Runoff = runoff;
                    result.ErrorMessage = sError.ToString();
                    return result;
                }

                // The value named initialAbstraction is 1000/CN - 10, and it goes in as the
                // retention argument. The called method then takes 0.2 of it as the abstraction.
                double initialAbstraction = (1000.0 / compositeCurveNumber) - 10;

                return RunoffBySCSAssumedInitial(rainfall, initialAbstraction, runoff);
            }

            // Reached on any pair failure or on an empty list. Runoff keeps the zero set at the
            // start.
            CalculationResult result2 = new CalculationResult();
            result2.Result = bResult;
            result2.Runoff = runoff;
            result2.ErrorMessage = sError.ToString();
            return result2;
        }

        /// <summary>
        /// Sums sheet-flow travel time over the segments with t = 0.007 (nL)^0.8 / (P^0.5 s^0.4)
        /// hours, where L is in feet, P in inches and s is a unit slope. For n = 0.24, L = 100, P =
        /// 3.5 and s = 0.01, the numerator is 0.007 * 24^0.8 = 0.089 and the divisor is 1.871 *
        /// 0.158 = 0.297, giving about 0.30 h.
        /// </summary>
        public CalculationResult TravelTimeSheetFlow(List<BelretecSheetFlowData> sheetFlowDatas, DoubleValue travelTime)
        {
            bool bSuccess = false;
            // Reset so that an empty list, a list of only zero-length segments, or a failure on
            // the first segment leaves 0 in the caller's units.
            travelTime.CurValue = 0.0;

            StringBuilder sError = new StringBuilder();

            if (sheetFlowDatas.Count > 0)
            {
                double dFlowLength = 0.0;
                double dRainfall = 0.0;
                double dSlope = 0.0;
                double dTravelTimeSum = 0.0;

                foreach (BelretecSheetFlowData fd in sheetFlowDatas)
                {
                    bool bCalcT = false;

                    // Checks run in the order length, ManningsN in (0, 1], rainfall, slope. The
                    // first failure appends its message and leaves bCalcT false.
                    if (fd.FlowLength.CurValue > 0)
                    {
                        fd.FlowLength.As(eUnits.kFeet, ref dFlowLength);

                        if (fd.ManningsN > 0 && fd.ManningsN <= 1)
                        {
                            if (fd.Rainfall2Yr24Hr.CurValue > 0)
                            {
                                fd.Rainfall2Yr24Hr.As(eUnits.kInches, ref dRainfall);

                                if (fd.Slope.CurValue > 0)
                                {
                                    fd.Slope.As(eUnits.kUnitsPerUnit, ref dSlope);
                                    bCalcT = true;
                                }
                                else
                                {
                                    string strSlope = ZenroVia.BELRETEC_HYDCALCSCS_STR_SLOPE;
                                    sError.Append(MsgInvalidOutputFor(strSlope));
                                    bSuccess = false;
                                }
                            }
                            else
                            {
                                string strRainfall = ZenroVia.BELRETEC_HYDCALCSCS_STR_RAINFALL;
                                sError.Append(MsgInvalidOutputFor(strRainfall));
                                bSuccess = false;
                            }
                        }
                        else
                        {
                            string strMann = ZenroVia.BELRETEC_HYDCALCSCS_STR_MANNINGS_COEFFICIENT;
                            sError.Append(MsgInvalidOutputFor(strMann));
                            bSuccess = false;

                        }
                    }
                    else
                    {
                        // A length within 0.0001 of zero counts as an empty segment: it adds no
                        // time and keeps the status true. A clearly negative length is an error.
                        if (Math.Abs(fd.FlowLength.CurValue) < 0.0001)
                        {
                            bSuccess = true;
                        }
                        else
                        {
                            string strArea = ZenroVia.BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH;
                            sError.Append(MsgInvalidOutputFor(strArea));
                            bSuccess = false;

                        }
                    }

                    if (bCalcT)
                    {
                        //Use Standard Method For Travel Time and so that in inches as these are the units used in the constant - no unit conversions needed
                        double dTravelTimeHours = 0.007 * Math.Pow(fd.ManningsN * dFlowLength, 0.8);

                        // Rainfall and slope were both checked positive above, so this divisor is
                        // positive and the division is finite.
                        double denom = Math.Pow(dRainfall, 0.5) * Math.Pow(dSlope, 0.4);

                        // The running sum is converted and written into travelTime after every
                        // segment. If a later segment fails, the caller's value holds the time up
                        // to the last good segment.
                        dTravelTimeSum = dTravelTimeSum + (dTravelTimeHours / denom);
                        
                        //Convert Hours to correct units
                        DoubleValue actualTravelTime = new DoubleValue(dTravelTimeSum, eUnits.kHours);
                        double valueOriginalUnits = 0.0;

                        // The status follows the unit conversion of the running total for this
                        // segment.
                        bSuccess = actualTravelTime.As(travelTime.Units, ref valueOriginalUnits);
                        travelTime.CurValue = valueOriginalUnits;
                    }
                    else
                    {
                        // A segment that failed a check stops the loop. A zero-length segment
                        // leaves the status true, and the loop moves on.
                        if (!bSuccess)
                            break;
                    }
                }
            }
            else
            {
                // No segments means no sheet-flow time, which counts as success with travelTime at
                // 0.
                bSuccess = true;
            }

            CalculationResult result = new CalculationResult();
            result.Result = bSuccess;
            result.TravelTime = travelTime;
            result.ErrorMessage = sError.ToString();
            return result;
        }

        /// <summary>
        /// Sums segment times from t = 1.8 (1.1 - C) L^0.5 / (100 s)^0.333 minutes, divided by 60
        /// to get hours. L is in feet and s is a unit slope, so 100 s is percent. For C = 0.5, L =
        /// 400 and s = 0.02, the time is 1.08 * 20 / 2^0.333 = 17.1 min, about 0.29 h.
        /// </summary>
        public CalculationResult TravelTimeFAAFlow(List<BelretecFAAFlowData> FAAFlowDatas, DoubleValue travelTime)
        {
            // travelTime is not zeroed here. TimeOfConcentrationFAA zeroes it before calling; a
            // direct call with an empty list returns the caller's value as it came.
            bool bSuccess = false;
            StringBuilder sError = new StringBuilder();

            if (FAAFlowDatas.Count > 0)
            {
                double dFlowLength = 0.0;
                double dAdjustSlope = 0.0;
                double dTravelTimeSum = 0;

                foreach (BelretecFAAFlowData fd in FAAFlowDatas)
                {
                    bool bCalcT = false;

                    if (fd.FlowLength.CurValue > 0)
                    {
                        fd.FlowLength.As(eUnits.kFeet, ref dFlowLength);

                        // The coefficient must lie in 0.01..1, so 1.1 - C stays between 0.1 and
                        // 1.09 and the time stays positive.
                        if (fd.RunoffCoefficient >= 0.01 && fd.RunoffCoefficient <= 1)
                        {
                            if (fd.Slope.CurValue > 0)
                            {
                                fd.Slope.As(eUnits.kUnitsPerUnit, ref dAdjustSlope);
                                bCalcT = true;
                            }
                            else
                            {
                                string strSlope = ZenroVia.BELRETEC_HYDCALCSCS_STR_SLOPE;
                                sError.Append(MsgInvalidOutputFor(strSlope));
                                bSuccess = false;
                            }
                        }
                        else
                        {
                            string strRunCoef = ZenroVia.BELRETEC_HYDCALCSCS_STR_RUNOFF_COEFFICIENT;
                            sError.Append(MsgInvalidOutputFor(strRunCoef));
                            bSuccess = false;
                        }
                    }
                    else
                    {
                        // A magnitude below 0.00001 counts as an empty segment that adds no time
                        // and keeps the status true.
                        if (Math.Abs(fd.FlowLength.CurValue) - 0.00000 < 0.00001)
                        {
                            bSuccess = true;
                        }
                        else
                        {
                            string strArea = ZenroVia.BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH;
                            sError.Append(MsgInvalidOutputFor(strArea));
                            bSuccess = false;
                        }
                    }

                    if (bCalcT)
                    {
                        // The power -0.333 divides by the cube root of the percent slope, so
                        // steeper segments give shorter times. The 1.1 - C term shortens times for
                        // higher coefficients.
                        double dTravelTimesMin = 1.8 * (1.1 - fd.RunoffCoefficient) * Math.Pow(dFlowLength, 0.5) * Math.Pow(100.0 * dAdjustSlope, -0.333);
                        double dTravelTimesMinHours = dTravelTimesMin / 60;

                        dTravelTimeSum = dTravelTimeSum + dTravelTimesMinHours;
                        DoubleValue actualTravelTime = new DoubleValue(dTravelTimeSum, eUnits.kHours);
                        double valueOriginalUnits = 0.0;

                        bSuccess = actualTravelTime.As(travelTime.Units, ref valueOriginalUnits);
                        travelTime.CurValue = valueOriginalUnits;
                    }
                    else
                    {
                        if (!bSuccess)
                            break;
                    }
                }
            }
            else
            {
                bSuccess = true;
            }

            CalculationResult result = new CalculationResult();
            result.Result = bSuccess;
            result.TravelTime = travelTime;
            result.ErrorMessage = sError.ToString();
            return result;
        }

        /// <summary>
        /// Sums t = 0.0078 L^0.77 s^-0.385 minutes per segment, divided by 60 into hours, with L in
        /// feet and s a unit slope. For L = 1000 and s = 0.05, the time is 0.0078 * 204.2 * 3.17 =
        /// 5.05 min, about 0.084 h. Like the FAA method, it does not zero travelTime itself.
        /// </summary>
        public CalculationResult TravelTimeKirpichFlow(List<BelretecKirpichFlowData> kirpichFlowDatas, DoubleValue travelTime)
        {
            bool bSuccess = false;
            StringBuilder sError = new StringBuilder();

            if (kirpichFlowDatas.Count > 0)
            {
                double dFlowLength = 0.0;
                double dAdjSlope = 0.0;
                double dTravelTimeSum = 0.0;

                foreach (BelretecKirpichFlowData fd in kirpichFlowDatas)
                {
                    bool bCalcT = false;

                    if (fd.FlowLength.CurValue > 0)
                    {
                        fd.FlowLength.As(eUnits.kFeet, ref dFlowLength);

                        // Slope is raised to a negative power below. A zero slope would give an
                        // infinite time and a negative one NaN, so anything not positive is
                        // rejected with the slope message.
                        if (fd.Slope.CurValue > 0)
                        {
                            fd.Slope.As(eUnits.kUnitsPerUnit, ref dAdjSlope);
                            bCalcT = true;
                        }
                        else
                        {
                            string strSlope = ZenroVia.BELRETEC_HYDCALCSCS_STR_SLOPE;
                            sError.Append(MsgInvalidOutputFor(strSlope));
                            bSuccess = false;
                        }
                    }
                    else
                    {
                        if (Math.Abs(fd.FlowLength.CurValue) - 0.00000 < 0.00001)
                        {
                            bSuccess = true;
                        }
                        else
                        {
                            string strArea = ZenroVia.BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH;
                            sError.Append(MsgInvalidOutputFor(strArea));
                            bSuccess = false;

                        }
                    }

                    if (bCalcT)
                    {
                        double dTravelTimesHour = 0.0078 * Math.Pow(dFlowLength, 0.77) * Math.Pow(dAdjSlope, -0.385) / 60;
                        dTravelTimeSum = dTravelTimeSum + dTravelTimesHour;
                        DoubleValue actualTravelTime = new DoubleValue(dTravelTimeSum, eUnits.kHours);
                        double valueOriginalUnits = 0.0;

                        bSuccess = actualTravelTime.As(travelTime.Units, ref valueOriginalUnits);
                        travelTime.CurValue = valueOriginalUnits;
                    }
                    else
                    {
                        if (!bSuccess)
                            break;
                    }
                }
            }
            else
            {
                bSuccess = true;
            }

            CalculationResult result = new CalculationResult();
            result.Result = bSuccess;
            result.TravelTime = travelTime;
            result.ErrorMessage = sError.ToString();
            return result;
        }

        /// <summary>
        /// Looks up a velocity coefficient from each segment's surface type, takes v = coefficient
        /// * s^0.5 in feet per second, and adds L / (3600 v) hours. For an unpaved segment with s =
        /// 0.01 and L = 500, v = 1.61 ft/s and t = 500 / 5809 = 0.086 h.
        /// </summary>
        public CalculationResult TravelTimeShallowConcentratedFlow(List<BelretecShallowConcentratedFlowData> shallowConcentratedFlowDatas, DoubleValue travelTime)
        {
            bool bSuccess = false;
            travelTime.CurValue = 0.0;

            StringBuilder sError = new StringBuilder();

            if (shallowConcentratedFlowDatas.Count > 0)
            {
                double dFlowLength = 0.0;
                double dSlope = 0.0;
                double dTravelTimeSum = 0.0;

                foreach (BelretecShallowConcentratedFlowData fd in shallowConcentratedFlowDatas)
                {
                    bool bCalcT = false;

                    if (fd.FlowLength.CurValue > 0)
                    {
                        fd.FlowLength.As(eUnits.kFeet, ref dFlowLength);

                        if (fd.Slope.CurValue > 0)
                        {
                            fd.Slope.As(eUnits.kUnitsPerUnit, ref dSlope);
                            bCalcT = true;
                        }
                        else
                        {
                            string strSlope = ZenroVia.BELRETEC_HYDCALCSCS_STR_SLOPE;
                            sError.Append(MsgInvalidOutputFor(strSlope));
                            bSuccess = false;
                        }
                    }
                    else
                    {
                        // Here only an exact zero counts as an empty segment, unlike the tolerance
                        // the sheet and channel methods use.
                        if (fd.FlowLength.CurValue == 0)
                        {
                            bSuccess = true;
                        }
                        else
                        {
                            string strFlowLength = ZenroVia.BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH;
                            sError.Append(MsgInvalidOutputFor(strFlowLength));
                            bSuccess = false;

                        }
                    }

                    if (bCalcT)
                    {
                        bSuccess = true;

                        double cov = 0.0;

                        // An unlisted surface type sets the status false and appends the surface
                        // message. That segment adds no time.
                        bSuccess = GetCoefficientOfVelocity(fd.SurfaceType, ref cov);

                        if (bSuccess)
                        {
                            // Slope is positive here and every listed coefficient is positive, so
                            // v is positive and the division below is finite.
                            double v = cov * Math.Pow(dSlope, 0.5);
                            dTravelTimeSum = dTravelTimeSum + (dFlowLength / (3600 * v));

                            //Convert Hours to correct units
                            DoubleValue actualTravelTime = new DoubleValue(dTravelTimeSum, eUnits.kHours);
                            double valueOriginalUnits = 0.0;

                            bSuccess = actualTravelTime.As(travelTime.Units, ref valueOriginalUnits);
                            travelTime.CurValue = valueOriginalUnits;
                        }
                        else
                        {
                            string strSurface = ZenroVia.BELRETEC_HYDCALCSCS_STR_SURFACE_TYPE;
                            sError.Append(MsgInvalidOutputFor(strSurface));
                        }
                    }
                    else
                    {
                        if (!bSuccess)
                            break;
                    }
                }
            }
            else
            {
                bSuccess = true;
            }

            CalculationResult result = new CalculationResult();
            result.Result = bSuccess;
            result.TravelTime = travelTime;
            result.ErrorMessage = sError.ToString();
            return result;
        }

        /// <summary>
        /// Reports one velocity, not a sum. Each computed segment overwrites velocity, so the
        /// caller gets the last segment's value in its own units. For a paved segment at s = 0.04,
        /// the velocity is 20.3282 * 0.2 = 4.07 ft/s.
        /// </summary>
        public CalculationResult VelocityShallowConcentratedFlow(List<BelretecShallowConcentratedFlowData> shallowConcentratedFlowDatas, DoubleValue velocity)
        {
            StringBuilder sError = new StringBuilder();
            bool bResult = false;
            velocity.CurValue = 0.0;

            if (shallowConcentratedFlowDatas.Count > 0)
            {
                double dFlowLength = 0.0;
                double dSlope = 0.0;

                foreach (BelretecShallowConcentratedFlowData fd in shallowConcentratedFlowDatas)
                {
                    bool bCalcV = false;

                    if (fd.FlowLength.CurValue > 0)
                    {
                        fd.FlowLength.As(eUnits.kFeet, ref dFlowLength);

                        if (fd.Slope.CurValue > 0)
                        {
                            fd.Slope.As(eUnits.kUnitsPerUnit, ref dSlope);
                            bCalcV = true;
                        }
                        else
                        {
                            sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_SLOPE));
                        }
                    }
                    else
                    {
                        // A zero-length segment still reaches the velocity step. It uses whatever
                        // slope the previous segment left, or 0.0 for the first segment, which
                        // gives a velocity of zero.
                        if (fd.FlowLength.CurValue == 0)
                        {
                            bCalcV = true;
                        }
                        else
                        {
                            sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH));
                        }
                    }


                    if (bCalcV)
                    {
                        double cov = 0.0;

                        bResult = GetCoefficientOfVelocity(fd.SurfaceType, ref cov);

                        if (bResult)
                        {
                            double dSqrtSlope = Math.Pow(dSlope, 0.5);
                            double dVelocity = cov * dSqrtSlope;

                            //Convert ft/sec
                            DoubleValue actualVelocity = new DoubleValue(dVelocity, eUnits.kFeetPerSecond);
                            double valueOriginalUnits = 0.0;

                            bResult = actualVelocity.As(velocity.Units, ref valueOriginalUnits);
                            velocity.CurValue = valueOriginalUnits;
                        }
                        else
                        {
                            sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_SURFACE_TYPE));
                        }
                    }
                    else
                    {
                        // Any segment that failed a check stops the loop with Result false. Its
                        // message is already in sError.
                        bResult = false;
                        break;
                    }
                }
            }
            else
            {
                // An empty list succeeds, with velocity left at 0.
                bResult = true;
            }

            CalculationResult result = new CalculationResult();
            result.Result = bResult;
            result.Velocity = velocity;
            result.ErrorMessage = sError.ToString();
            return result;
        }

        /// <summary>
        /// Computes each segment's Manning velocity V = 1.49 R^(2/3) s^0.5 / n in ft/s, with R =
        /// area / wetted perimeter, then adds L / (3600 V) hours. For A = 10 sq ft, P = 8 ft, s =
        /// 0.004 and n = 0.04, R = 1.25 and V = 2.73 ft/s, so 2000 ft takes about 0.20 h.
        /// </summary>
        public CalculationResult TravelTimeChannelFlow(List<BelretecChannelFlowData> channelFlowDatas, DoubleValue travelTime)
        {
            bool bSuccess = false;
            StringBuilder sError = new StringBuilder();
            travelTime.CurValue = 0.0;

            if (channelFlowDatas.Count > 0)
            {
                double dFlowLength = 0.0;
                double dSlope = 0.0;
                double dArea = 0.0;
                double dWettedPerim = 0.0;
                double dTravelTime = 0.0;

                foreach (BelretecChannelFlowData fd in channelFlowDatas)
                {
                    bool bCalcV = false;

                    // Checks run as length, slope, ManningsN, area, wetted perimeter. The first
                    // failure appends its message and keeps the segment from being computed.
                    if (fd.FlowLength.CurValue > 0)
                    {
                        fd.FlowLength.As(eUnits.kFeet, ref dFlowLength);

                        if (fd.Slope.CurValue > 0)
                        {
                            fd.Slope.As(eUnits.kUnitsPerUnit, ref dSlope);

                            if (fd.ManningsN > 0)
                            {
                                if (fd.Area.CurValue > 0)
                                {
                                    fd.Area.As(eUnits.kSqFeet, ref dArea);

                                    if (fd.WetPerimeter.CurValue > 0)
                                    {
                                        fd.WetPerimeter.As(eUnits.kFeet, ref dWettedPerim);
                                        bCalcV = true;
                                    }
                                    else
                                    {
                                        string strWettedPerim = ZenroVia.BELRETEC_HYDCALCSCS_STR_WETTED_PERIMETER;
                                        sError.Append(MsgInvalidOutputFor(strWettedPerim));
                                        bSuccess = false;
                                    }
                                }
                                else
                                {
                                    string strArea = ZenroVia.BELRETEC_HYDCALCSCS_STR_AREA;
                                    sError.Append(MsgInvalidOutputFor(strArea));
                                    bSuccess = false;
                                }
                            }
                            else
                            {
                                string strMann = ZenroVia.BELRETEC_HYDCALCSCS_STR_MANNINGS_COEFFICIENT;
                                sError.Append(MsgInvalidOutputFor(strMann));
                                bSuccess = false;
                            }
                        }
                        else
                        {
                            string strSlope = ZenroVia.BELRETEC_HYDCALCSCS_STR_SLOPE;
                            sError.Append(MsgInvalidOutputFor(strSlope));
                            bSuccess = false;
                        }
                    }
                    else
                    {
                        if (Math.Abs(fd.FlowLength.CurValue) < 0.0001)
                        {
                            bSuccess = true;
                        }
                        else
                        {
                            string strArea = ZenroVia.BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH;
                            sError.Append(MsgInvalidOutputFor(strArea));
                            bSuccess = false;

                        }
                    }

                    if (bCalcV)
                    {
                        // Square feet divided by feet gives R in feet. Both values were checked
                        // positive, so the division is finite.
                        double dHydradiusInches = dArea / dWettedPerim;

                        double dVel = (1.49) * Math.Pow((dHydradiusInches), 2.0 / 3.0) * Math.Pow(dSlope, 0.5) / fd.ManningsN;

                        // With every input positive the velocity is positive. This test keeps the
                        // division below from ever running on zero.
                        if (dVel > 0)
                        {
                            dTravelTime = dTravelTime + (dFlowLength / (3600 * dVel));

                            DoubleValue actualTravelTime = new DoubleValue(dTravelTime, eUnits.kHours);
                            double valueOriginalUnits = 0.0;

                            bSuccess = actualTravelTime.As(travelTime.Units, ref valueOriginalUnits);
                            travelTime.CurValue = valueOriginalUnits;
                        }

                        bSuccess = true;
                    }
                    else
                    {
                        // A failed segment ends the loop, and travelTime keeps the time summed
                        // from the earlier segments.
                        if (!bSuccess)
                            break;
                    }
                }
            }
            else
            {
                bSuccess = true;
            }

            CalculationResult result = new CalculationResult();
            result.Result = bSuccess;
            result.TravelTime = travelTime;
            result.ErrorMessage = sError.ToString();
            return result;
        }

        /// <summary>
        /// Returns the Manning velocity of the last computed segment, not an average. Zero-length
        /// segments are skipped and leave the previous velocity in place.
        /// </summary>
        public CalculationResult VelocityChannelFlow(List<BelretecChannelFlowData> channelFlowDatas, DoubleValue velocity)
        {
            StringBuilder sError = new StringBuilder();
            bool bResult = false;
            velocity.CurValue = 0.0;

            if (channelFlowDatas.Count > 0)
            {
                double dFlowLength = 0.0;
                double dSlope = 0.0;
                double dArea = 0.0;
                double dWettedPerim = 0.0;

                foreach (BelretecChannelFlowData fd in channelFlowDatas)
                {
                    bool bCalcV = false;

                    if (fd.FlowLength.CurValue > 0)
                    {
                        fd.FlowLength.As(eUnits.kFeet, ref dFlowLength);

                        if (fd.Slope.CurValue > 0)
                        {
                            fd.Slope.As(eUnits.kUnitsPerUnit, ref dSlope);

                            if (fd.ManningsN > 0)
                            {
                                if (fd.Area.CurValue > 0)
                                {
                                    fd.Area.As(eUnits.kSqFeet, ref dArea);

                                    if (fd.WetPerimeter.CurValue > 0)
                                    {
                                        fd.WetPerimeter.As(eUnits.kFeet, ref dWettedPerim);
                                        bCalcV = true;
                                    }
                                    else
                                    {
                                        sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_WETTED_PERIMETER));
                                    }
                                }
                                else
                                {
                                    sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_AREA));
                                }
                            }
                            else
                            {
                                sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_MANNINGS_COEFFICIENT));
                            }
                        }
                        else
                        {
                            sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_SLOPE));
                        }
                    }
                    else
                    {
                        // continue skips the velocity step, so a zero-length segment neither
                        // overwrites velocity nor stops the loop.
                        if (fd.FlowLength.CurValue == 0)
                        {
                            bResult = true;
                            continue;
                        }
                        else
                        {
                            sError.Append(MsgInvalidOutputFor(ZenroVia.BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH));
                        }
                    }


                    if (bCalcV)
                    {
                        double dHydradiusInches = dArea / dWettedPerim;

                        double dVel = (1.49) * Math.Pow((dHydradiusInches), 2.0 / 3.0) * Math.Pow(dSlope, 0.5) / fd.ManningsN;

                        DoubleValue actualVelocity = new DoubleValue(dVel, eUnits.kFeetPerSecond);
                        double valueOriginalUnits = 0.0;

                        actualVelocity.As(velocity.Units, ref valueOriginalUnits);
                        velocity.CurValue = valueOriginalUnits;

                        bResult = true;
                    }
                    else
                    {
                        // A segment that failed any check, including a negative length, ends the
                        // loop with Result false.
                        bResult = false;
                        break;
                    }
                }
            }
            else
            {
                bResult = true;
            }

            CalculationResult result = new CalculationResult();
            result.Result = bResult;
            result.Velocity = velocity;
            result.ErrorMessage = sError.ToString();
            return result;
        }

        /// <summary>
        /// Adds the sheet, shallow-concentrated and channel times, each computed into its own
        /// DoubleValue in travelTime's units so the parts can be summed without conversion. A part
        /// is added only if it succeeded. With sheet 0.30 h, a failed shallow part and channel 0.20
        /// h, travelTime is 0.50 h while Result is false.
        /// </summary>
        public CalculationResult TimeOfConcentrationTR55(List<BelretecSheetFlowData> sheetFlowDatas, List<BelretecShallowConcentratedFlowData> shallowConcentratedFlowDatas, List<BelretecChannelFlowData> channelFlowDatas, DoubleValue travelTime)
        {
            travelTime.CurValue = 0.0;

            // Separate holders are needed because each part method zeroes and then overwrites the
            // value it is given.
            DoubleValue sheetTravelTime = new DoubleValue(0.0, travelTime.Units);
            CalculationResult resultSheetFlow = TravelTimeSheetFlow(sheetFlowDatas, sheetTravelTime);

            if (resultSheetFlow.Result == true)
            {
                travelTime.CurValue = travelTime.CurValue + sheetTravelTime.CurValue;
            }

            DoubleValue shallowConConTravelTime = new DoubleValue(0.0, travelTime.Units);
            CalculationResult resultShallowConConFlow = TravelTimeShallowConcentratedFlow(shallowConcentratedFlowDatas, shallowConConTravelTime);

            if (resultShallowConConFlow.Result == true)
            {
                travelTime.CurValue = travelTime.CurValue + shallowConConTravelTime.CurValue;
            }


            DoubleValue channelTravelTime = new DoubleValue(0.0, travelTime.Units);
            CalculationResult resultChannelFlow = TravelTimeChannelFlow(channelFlowDatas, channelTravelTime);

            if (resultChannelFlow.Result == true)
            {
                travelTime.CurValue = travelTime.CurValue + channelTravelTime.CurValue;
            }


            CalculationResult result = new CalculationResult();
            // Result is true only if all three parts succeeded, and an empty list counts as
            // success. Messages are joined in sheet, shallow, channel order.
            result.Result = resultSheetFlow.Result && resultShallowConConFlow.Result && resultChannelFlow.Result;
            result.TravelTime = travelTime;
            result.ErrorMessage = resultSheetFlow.ErrorMessage + resultShallowConConFlow.ErrorMessage + resultChannelFlow.ErrorMessage;

            return result;
        }

        /// <summary>
        /// Zeroes travelTime before delegating, because TravelTimeFAAFlow never resets the caller's
        /// value itself. This way an empty list, or a list of only zero-length segments, returns 0.
        /// </summary>
        public CalculationResult TimeOfConcentrationFAA(List<BelretecFAAFlowData> FAAFlowDatas, DoubleValue travelTime)
        {
            travelTime.CurValue = 0.0;
            return TravelTimeFAAFlow(FAAFlowDatas, travelTime);
        }

        /// <summary>
        /// Zeroes travelTime first for the same reason as the FAA wrapper, so an empty or
        /// all-zero-length list returns 0.
        /// </summary>
        public CalculationResult TimeOfConcentrationKirpich(List<BelretecKirpichFlowData> kirpichFlowDatas, DoubleValue travelTime)
        {
            travelTime.CurValue = 0.0;
            return TravelTimeKirpichFlow(kirpichFlowDatas, travelTime);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns a coefficient that, multiplied by the square root of a unit slope, gives
        /// velocity in feet per second, which is how both callers label the result. An unlisted
        /// surface type returns false and leaves coefficientOfVelocity as the caller set it.
        /// </summary>
        private bool GetCoefficientOfVelocity(BelretecShallowConcentratedFlowData.eSurfaceType surfaceType, ref double coefficientOfVelocity)
        {
            bool bSuccess = false;

            switch (surfaceType)
            {
                case BelretecShallowConcentratedFlowData.eSurfaceType.kPaved:
                    coefficientOfVelocity = 20.3282;
                    bSuccess = true;
                    break;
                case BelretecShallowConcentratedFlowData.eSurfaceType.kUnpaved:
                    coefficientOfVelocity = 16.1345;
                    bSuccess = true;
                    break;
                case BelretecShallowConcentratedFlowData.eSurfaceType.kGrassedWaterway:
                    coefficientOfVelocity = 15.0;
                    bSuccess = true;
                    break;
                case BelretecShallowConcentratedFlowData.eSurfaceType.kNearlyBare:
                    coefficientOfVelocity = 10.0;
                    bSuccess = true;
                    break;
                case BelretecShallowConcentratedFlowData.eSurfaceType.kCultivatedStraightRows:
                    coefficientOfVelocity = 9.0;
                    bSuccess = true;
                    break;
                case BelretecShallowConcentratedFlowData.eSurfaceType.kShortGrassPasture:
                    coefficientOfVelocity = 7.0;
                    bSuccess = true;
                    break;
                case BelretecShallowConcentratedFlowData.eSurfaceType.kWoodland:
                    coefficientOfVelocity = 5.0;
                    bSuccess = true;
                    break;
                case BelretecShallowConcentratedFlowData.eSurfaceType.kForest_HeavyLitter:
                    coefficientOfVelocity = 2.5;
                    bSuccess = true;
                    break;
                default:
                    break;
            }

            return bSuccess;
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Keyed by curve number / 5, for rows 1 to 20. It is shared by every call on the instance
        /// and built once by AdjustCurveNumber.
        /// </summary>
        private SortedDictionary<uint, BelretecAntecedentWetnessConditionAdjustment> m_mapWetnessConditionAdjustments;

        #endregion
    }
    #endregion
}
