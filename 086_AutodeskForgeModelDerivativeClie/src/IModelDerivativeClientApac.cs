namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// The model-derivative client of the Apac region, so each region's client is registered apart.
    /// </summary>
    public interface IModelDerivativeClientApac : IModelDerivativeClient
    {
    }
}
