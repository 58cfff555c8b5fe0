/*
 * Adds a single ObjectKey string to ParameterBase for requests on one object.
 */
namespace Autodesk.Data.Model
{
    public class ParameterWithObjectKey : ParameterBase
    {
        public string ObjectKey;

    }

}
