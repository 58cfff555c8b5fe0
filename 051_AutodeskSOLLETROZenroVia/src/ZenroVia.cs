namespace Autodesk.SOLLETRO.ZenroVia
{
    /// <summary>
    /// Text of the messages and labels the calculations put together: the names of rejected
    /// inputs follow BELRETEC_HYDCALCSCS_STR_INVALID_INPUT_FOR, the rest label the IDF listing.
    /// </summary>
    internal static class ZenroVia
    {
        internal const string BELRETEC_HYDCALCSCS_STR_INVALID_INPUT_FOR = "Invalid input for";

        internal const string BELRETEC_HYDCALCSCS_STR_ANTECEDENT_WETNESS = "Antecedent Wetness Condition";
        internal const string BELRETEC_HYDCALCSCS_STR_AREA = "Area";
        internal const string BELRETEC_HYDCALCSCS_STR_CURVE_NUMBER = "Curve Number";
        internal const string BELRETEC_HYDCALCSCS_STR_FLOW_LENGTH = "Flow Length";
        internal const string BELRETEC_HYDCALCSCS_STR_INITIAL_ABSTRACTION = "Initial Abstraction";
        internal const string BELRETEC_HYDCALCSCS_STR_MANNINGS_COEFFICIENT = "Manning's Coefficient";
        internal const string BELRETEC_HYDCALCSCS_STR_MAXIMUM_RETENTION = "Maximum Retention";
        internal const string BELRETEC_HYDCALCSCS_STR_PERCENT_IMPERVIOUS_AREA = "Percent Impervious Area";
        internal const string BELRETEC_HYDCALCSCS_STR_RAINFALL = "Rainfall";
        internal const string BELRETEC_HYDCALCSCS_STR_RUNOFF_COEFFICIENT = "Runoff Coefficient";
        internal const string BELRETEC_HYDCALCSCS_STR_SLOPE = "Slope";
        internal const string BELRETEC_HYDCALCSCS_STR_SURFACE_TYPE = "Surface Type";
        internal const string BELRETEC_HYDCALCSCS_STR_UNCONNECTED_IMPERVIOUS_AREA = "Unconnected Impervious Area";
        internal const string BELRETEC_HYDCALCSCS_STR_WETTED_PERIMETER = "Wetted Perimeter";

        internal const string BELRETEC_HYDCALCSCS_STR_IDF_DATA = "IDF Data";
        internal const string BELRETEC_HYDCALCSCS_STR_FREQUENCY = "Frequency";
        internal const string BELRETEC_HYDCALCSCS_STR_YR = "yr";
        internal const string BELRETEC_HYDCALCSCS_STR_COEFFICIENTS = "Coefficients";
        internal const string BELRETEC_HYDCALCSCS_STR_NOT_CALCULATED = "Not calculated";
        internal const string BELRETEC_HYDCALCSCS_STR_DURATION = "Duration";
        internal const string BELRETEC_HYDCALCSCS_STR_HR = "hr";
        internal const string BELRETEC_HYDCALCSCS_STR_IN = "in";
    }
}
