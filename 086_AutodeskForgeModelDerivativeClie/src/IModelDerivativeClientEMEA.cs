namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// The model-derivative client of the EMEA region, so each region's client is registered apart.
    /// </summary>
    public interface IModelDerivativeClientEMEA : IModelDerivativeClient
    {
    }
}
