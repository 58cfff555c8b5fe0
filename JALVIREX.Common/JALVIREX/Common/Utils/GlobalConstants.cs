namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Constants shared by the host and its clients.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Joins the reference ids of one composed reference into one RefId.
        /// </summary>
        public const string Separator = ";";
    }
}
