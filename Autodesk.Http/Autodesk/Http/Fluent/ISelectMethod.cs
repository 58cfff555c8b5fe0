namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// Picks the method of a request.
    /// </summary>
    public interface ISelectMethod
    {
        IBuildQuery GET { get; }

        IBuildQuery POST { get; }

        IBuildQuery PUT { get; }
    }
}
