namespace Autodesk.Extensions.DependencyInjection
{
    /// <summary>
    /// How long a registered component lives.
    /// </summary>
    public enum DependencyRegistrationLifeTime
    {
        Transient,
        Scoped,
        Singleton,
    }
}
