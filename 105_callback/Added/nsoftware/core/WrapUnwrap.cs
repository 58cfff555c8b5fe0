namespace nsoftware.core
{
    /// <summary>
    /// Turns an item into its wrapped (or unwrapped) form.
    /// </summary>
    internal delegate object WrapUnwrap(object value);
}
