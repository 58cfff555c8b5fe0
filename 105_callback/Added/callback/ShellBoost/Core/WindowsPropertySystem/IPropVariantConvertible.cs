namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    /// <summary>
    /// A value that gives the value to store in a PropVariant in its place.
    /// </summary>
    public interface IPropVariantConvertible
    {
        object GetValue();
    }
}
