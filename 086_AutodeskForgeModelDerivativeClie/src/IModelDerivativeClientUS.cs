namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// The model-derivative client of the US region, so each region's client is registered apart.
    /// </summary>
    public interface IModelDerivativeClientUS : IModelDerivativeClient
    {
    }
}
