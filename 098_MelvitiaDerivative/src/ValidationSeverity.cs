namespace Melvitia.Derivative
{
    public enum ValidationSeverity
    {
        Error,
    }
}
