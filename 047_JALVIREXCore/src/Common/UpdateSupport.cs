namespace JALVIREX.Core.Common
{
    /// <summary>
    /// An Enum to define support for Update operation.
    /// </summary>
    public enum UpdateSupport
    {
        /// <summary>
        /// False is 0, so an unset value means update is not supported.
        /// </summary>
        False,
        True
    }
}
