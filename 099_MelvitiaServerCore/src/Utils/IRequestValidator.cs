using System.ServiceModel;
using System.ServiceModel.Web;

namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Checks an incoming web service request; throws when it is refused.
    /// </summary>
    public interface IRequestValidator
    {
        void Validate(OperationContext? operationContext, WebOperationContext? webOperationContext);
    }
}
